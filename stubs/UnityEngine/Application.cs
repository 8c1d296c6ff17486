// Stand-in for Unity's Application, Resources and TextAsset (UnityEngine): platform and paths the host sets; tables read from Resources/<path>.json.
using System;
using System.IO;

namespace UnityEngine
{
    public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11 }

    public enum SystemLanguage { English = 10, Korean = 23 }

    public static class Application
    {
        static string dataDir = "./save";

        public static RuntimePlatform platform { get; set; } = RuntimePlatform.Android;
        /// <summary>
        /// Always English here; Unity reports the device's language.
        /// </summary>
        public static SystemLanguage systemLanguage => SystemLanguage.English;
        public static int targetFrameRate = -1;

        // Always exists, as on a device.
        public static string persistentDataPath
        {
            get { Directory.CreateDirectory(dataDir); return dataDir; }
            set => dataDir = value;
        }
        public static string streamingAssetsPath => Path.Combine(AppContext.BaseDirectory, "StreamingAssets");
        public static string dataPath => AppContext.BaseDirectory.TrimEnd('/', '\\');

        public static string loadedLevelName => SceneManagement.SceneManager.GetActiveScene().name;
        public static void LoadLevel(string name) => SceneManagement.SceneManager.LoadScene(name);

        public static void Quit()
        {
            Engine.QuitRequested = true;
            Debug.Log("Application.Quit");
        }

        /// <summary>
        /// Only logs here; Unity opens the URL in the system's browser.
        /// </summary>
        public static void OpenURL(string url) => Debug.Log("OpenURL " + url);
    }

    public sealed class TextAsset : Object
    {
        public TextAsset(string text) { this.text = text; }
        public string text { get; }
        public override string ToString() => text;
    }

    public static class Resources
    {
        public static Object Load(string path)
        {
            // Only .json files become TextAssets here; Unity's Resources.Load finds assets of any
            // type in any Resources folder.
            var file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".json");
            return File.Exists(file) ? new TextAsset(File.ReadAllText(file)) { name = Path.GetFileName(path) } : null;
        }

        public static AsyncOperation UnloadUnusedAssets() => new AsyncOperation();
    }
}
