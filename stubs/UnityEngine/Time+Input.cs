// Stand-in for Unity's Time and Input (UnityEngine): fixed-step time with timeScale; mouse and keys set by the host for one frame.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Time
    {
        public static float timeScale = 1f;
        public static float deltaTime { get; private set; }
        public static float time { get; private set; }
        public static int frameCount { get; private set; }

        internal static void Advance()
        {
            frameCount++;
            deltaTime = Engine.frameTime * timeScale;
            time += deltaTime;
        }
        internal static void Clear() { timeScale = 1f; deltaTime = 0f; time = 0f; frameCount = 0; }
    }

    public enum KeyCode { Escape = 27, Space = 32 }

    public static class Input
    {
        static bool down, up, nextDown, nextUp;
        static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>(), nextKeys = new HashSet<KeyCode>();

        public static Vector3 mousePosition { get; private set; }

        public static void SetMouse(Vector3 screenPos, bool down, bool up)
        {
            mousePosition = screenPos;
            nextDown |= down;
            nextUp |= up;
        }
        public static void SetKey(KeyCode key) => nextKeys.Add(key);

        /// <summary>
        /// Only button 0 is tracked, so the right and middle buttons always read false here; Unity
        /// reports them.
        /// </summary>
        public static bool GetMouseButtonDown(int button) => button == 0 && down;
        public static bool GetMouseButtonUp(int button) => button == 0 && up;
        public static bool GetKeyDown(KeyCode key) => keys.Contains(key);
        /// <summary>
        /// This gives true on the same frame GetKeyDown does; in Unity GetKeyUp is true on the
        /// frame the key is released.
        /// </summary>
        public static bool GetKeyUp(KeyCode key) => keys.Contains(key);

        // Start of a frame: what the host set becomes this frame's input.
        internal static void BeginFrame()
        {
            down = nextDown; up = nextUp; nextDown = nextUp = false;
            keys.Clear(); keys.UnionWith(nextKeys); nextKeys.Clear();
        }
        internal static void EndFrame() { down = up = false; keys.Clear(); }
        internal static void Clear() { EndFrame(); nextDown = nextUp = false; nextKeys.Clear(); mousePosition = Vector3.zero; }
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
    }

    public static class Screen
    {
        public static int width { get; private set; } = 1080;
        public static int height { get; private set; } = 1920;
        public static int sleepTimeout;
        /// <summary>
        /// The new size applies at once here; Unity applies a resolution change only after the
        /// current frame finishes.
        /// </summary>
        public static void SetResolution(int width, int height, bool fullscreen) { Screen.width = width; Screen.height = height; }
    }
}
