using UnityEngine;
using UnityEngine.SceneManagement;
public class PrepareManager : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        // Waits half a second before starting the async load of the main scene.
        Invoke("StartNextScene", 0.5f);
    }

    void StartNextScene()
    {
        SceneManager.LoadSceneAsync("MainScene");
    }
}
