// Stand-in for the Unity engine's player loop (UnityEngine): the host-side surface that steps frames on one thread.
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Engine
    {
        public static float frameTime = 1f / 30f;
        public static Action<string> LogSink = Console.WriteLine;
        public static bool QuitRequested;
        internal static event Action Resetting;

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Object> destroyQueue = new List<Object>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<InvokeTimer> invokes = new List<InvokeTimer>();
        static readonly List<Action> posted = new List<Action>();
        static readonly FrameScheduler scheduler = new FrameScheduler();
        internal static TaskScheduler MainThread => scheduler;
        static readonly HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();
        internal static int phase; // 8 while invokes/coroutines run
        internal static bool deferring; // a scene builder is running: objects wake after it

        public static void Reset()
        {
            foreach (var g in objects) { g.destroyed = true; foreach (var c in g.components) c.destroyed = true; }
            objects.Clear(); behaviours.Clear(); destroyQueue.Clear(); coroutines.Clear(); invokes.Clear(); touching.Clear();
            lock (posted) posted.Clear();
            lock (scheduler.queue) scheduler.queue.Clear();
            Input.Clear(); Time.Clear(); SceneManager.Clear(); PlayerPrefs.Clear(); Camera.cached = null;
            Social.Active = Social.Default;
            QuitRequested = false;
            Resetting?.Invoke();
        }

        public static void Frame(Action beforeUpdate = null) => RunOnScheduler(() => Body(beforeUpdate));

        internal static void Post(Action callback) { lock (posted) posted.Add(callback); }

        public static List<GameObject> Objects() => objects.FindAll(g => !g.destroyed);

        public static void ApplicationPause(bool paused) => RunOnScheduler(() =>
        {
            foreach (var b in behaviours.ToArray())
                if (b.isActiveAndEnabled) b.Message("OnApplicationPause", paused);
        });

        static void RunOnScheduler(Action body)
        {
            var t = new Task(body);
            scheduler.thread = Thread.CurrentThread;
            t.RunSynchronously(scheduler);
            if (t.IsFaulted) System.Runtime.ExceptionServices.ExceptionDispatchInfo.Throw(t.Exception.InnerException);
        }

        static void Body(Action beforeUpdate)
        {
            SceneManager.LoadPending();
            List<Action> cbs; lock (posted) { cbs = new List<Action>(posted); posted.Clear(); }
            foreach (var cb in cbs) Safe(cb);
            Task[] tasks; lock (scheduler.queue) { tasks = scheduler.queue.ToArray(); scheduler.queue.Clear(); }
            foreach (var t in tasks) scheduler.Run(t);
            Time.Advance();
            Input.BeginFrame();
            if (Input.GetMouseButtonDown(0) && Camera.main != null)
            {
                var col = Physics2D.OverlapPoint(Camera.main.ScreenToWorldPoint(Input.mousePosition));
                if (col != null) foreach (var b in col.GetComponents<MonoBehaviour>()) if (b.isActiveAndEnabled) b.Message("OnMouseDown");
            }
            beforeUpdate?.Invoke();
            foreach (var b in behaviours.ToArray())
                if (!b.started && b.isActiveAndEnabled) { b.started = true; b.Message("Start"); }
            foreach (var b in behaviours.ToArray()) if (b.started && b.isActiveAndEnabled) b.Message("Update");
            phase = 8;
            foreach (var inv in invokes.ToArray()) inv.Tick();
            foreach (var co in coroutines.ToArray()) co.Tick();
            phase = 0;
            foreach (var b in behaviours.ToArray()) if (b.started && b.isActiveAndEnabled) b.Message("LateUpdate");
            // Each overlapping pair gets OnTriggerEnter2D once, when it starts touching, and this
            // runs after LateUpdate. Unity sends trigger messages in its physics step before
            // Update, and it also sends OnTriggerStay2D and OnTriggerExit2D, which are never sent
            // here.
            Triggers();
            foreach (var o in destroyQueue.ToArray()) { destroyQueue.Remove(o); o.DestroyNow(); }
            Input.EndFrame();
        }

        static void Triggers()
        {
            var cols = new List<Collider2D>();
            foreach (var g in objects)
                if (!g.destroyed && g.activeInHierarchy)
                    foreach (var c in g.components) if (c is Collider2D k && k.enabled) cols.Add(k);
            var now = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < cols.Count; i++)
                for (int j = i + 1; j < cols.Count; j++)
                    if (cols[i].gameObject != cols[j].gameObject && cols[i].Overlaps(cols[j])) now.Add((cols[i], cols[j]));
            foreach (var p in now)
                if (!touching.Contains(p))
                {
                    foreach (var b in p.Item1.GetComponents<MonoBehaviour>()) if (!p.Item2.destroyed) b.Message("OnTriggerEnter2D", p.Item2);
                    foreach (var b in p.Item2.GetComponents<MonoBehaviour>()) if (!p.Item1.destroyed) b.Message("OnTriggerEnter2D", p.Item1);
                }
            touching.Clear(); touching.UnionWith(now);
        }

        // Runs a script callback the way Unity does: an exception is logged and the frame goes on.
        internal static void Safe(Action a)
        {
            try { a(); }
            catch (Exception e)
            {
                if (e is System.Reflection.TargetInvocationException && e.InnerException != null) e = e.InnerException;
                Debug.LogError(e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace);
            }
        }

        sealed class FrameScheduler : TaskScheduler
        {
            internal readonly List<Task> queue = new List<Task>();
            internal Thread thread;
            protected override void QueueTask(Task task) { lock (queue) queue.Add(task); }
            protected override bool TryExecuteTaskInline(Task task, bool queued) => Thread.CurrentThread == thread && TryExecuteTask(task);
            protected override IEnumerable<Task> GetScheduledTasks() { lock (queue) return queue.ToArray(); }
            public override int MaximumConcurrencyLevel => 1;
            internal void Run(Task t)
            {
                TryExecuteTask(t);
                if (t.IsFaulted) Debug.LogError("Task: " + t.Exception.InnerException);
            }
        }
    }
}
