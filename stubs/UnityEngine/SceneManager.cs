// Stand-in for Unity's SceneManager (UnityEngine.SceneManagement): scenes are builders the host registers; a load happens at the start of the next frame.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        static readonly List<(int index, string name, Action build)> scenes = new List<(int, string, Action)>();
        static (int index, string name, Action build)? pending;
        static Scene active = new Scene { name = "" };

        public static void Register(int buildIndex, string name, Action build) => scenes.Add((buildIndex, name, build));

        public static Scene GetActiveScene() => active;

        public static void LoadScene(int sceneBuildIndex) => Request(scenes.FindIndex(s => s.index == sceneBuildIndex), sceneBuildIndex.ToString());
        public static void LoadScene(string sceneName) => Request(scenes.FindIndex(s => s.name == sceneName), sceneName);
        public static AsyncOperation LoadSceneAsync(string sceneName) { LoadScene(sceneName); return new AsyncOperation(); }

        static void Request(int i, string what)
        {
            if (i < 0) Debug.LogError("no scene named " + what);
            else pending = scenes[i];
        }

        // Frame step 1: clear the scene, then build the next one; its objects wake once the builder has set their fields.
        internal static void LoadPending()
        {
            if (pending == null) return;
            var s = pending.Value;
            pending = null;
            foreach (var g in Engine.objects.ToArray()) if (g.transform.parent is null) g.DestroyNow();
            Engine.destroyQueue.Clear();
            active = new Scene { name = s.name };
            Engine.deferring = true;
            try { s.build(); }
            finally { Engine.deferring = false; }
            foreach (var g in Engine.objects.ToArray()) if (g.transform.parent is null) g.Sync();
        }

        internal static void Clear() { scenes.Clear(); pending = null; active = new Scene { name = "" }; }
    }
}
