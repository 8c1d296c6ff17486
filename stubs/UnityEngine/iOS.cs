// Stand-in for Unity's iOS namespace (UnityEngine.iOS): present so scripts that import it compile; nothing in it is called.
namespace UnityEngine.iOS
{
    public static class Device { }
}
