// Stand-in for the GAF animation plugin (GAF.Core, GAF.Assets): the two types GAFSceneController's fields hold; nothing is played.
namespace GAF.Core
{
    public class GAFMovieClip : UnityEngine.MonoBehaviour { }
}

namespace GAF.Assets
{
    public class GAFAnimationAsset : UnityEngine.Object { }
}
