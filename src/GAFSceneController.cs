/*
 * Loads scenes by name and returns to the "Main" scene when Space is released in any other scene;
 * UnloadAssets ignores its argument.
 */
using UnityEngine;
using GAF.Core;
using GAF.Assets;

public class GAFSceneController : MonoBehaviour {

  public GAFMovieClip clip;
  public GAFAnimationAsset[] assets;

  public void RunDemoScene(string _SceneName) {
    Application.LoadLevel(_SceneName);
  }

  public void UnloadAssets(string _SceneName) {
    Resources.UnloadUnusedAssets();
  }

  private void Update() {
    if(Input.GetKeyUp(KeyCode.Space)) {
      if(Application.loadedLevelName != "Main") {
        Application.LoadLevel("Main");
      }
    }
  }
}
