// Stand-in for Unity's Debug (UnityEngine): log lines go to Engine.LogSink.
namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message) => Engine.LogSink?.Invoke(message?.ToString() ?? "Null");
        public static void LogError(object message) => Log(message);
    }
}
