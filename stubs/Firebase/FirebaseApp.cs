// Stand-in for the Firebase SDK's app object (Firebase.FirebaseApp) and its editor settings
// (Firebase.Unity.Editor): one default app that keeps the settings it is given; task continuations on
// the main thread (Firebase.Extensions).
namespace Firebase
{
    public sealed class FirebaseApp
    {
        public static FirebaseApp DefaultInstance { get; } = new FirebaseApp();
        internal string databaseUrl, p12FileName, p12Password;
    }
}

namespace Firebase.Unity.Editor
{
    public static class FirebaseEditorExtensions
    {
        public static void SetEditorDatabaseUrl(this FirebaseApp app, string url) { app.databaseUrl = url; }
        public static void SetEditorP12FileName(this FirebaseApp app, string fileName) { app.p12FileName = fileName; }
        public static void SetEditorP12Password(this FirebaseApp app, string password) { app.p12Password = password; }
    }
}

namespace Firebase.Extensions
{
    // Continuations that run on the game's thread, inside a frame.
    public static class TaskExtension
    {
        public static System.Threading.Tasks.Task ContinueWithOnMainThread<T>(this System.Threading.Tasks.Task<T> task, System.Action<System.Threading.Tasks.Task<T>> continuation)
        {
            return task.ContinueWith(continuation, UnityEngine.Engine.MainThread);
        }
    }
}
