// Stand-in for Unity's MonoBehaviour (UnityEngine): messages by name, Invoke, coroutines and their yield instructions.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;
        static readonly Dictionary<(Type, string), MethodInfo[]> cache = new Dictionary<(Type, string), MethodInfo[]>();

        internal override void Sync()
        {
            if (!awoken && !held && go.activeInHierarchy && !destroyed) { awoken = true; Message("Awake"); }
            base.Sync();
        }
        internal override void Switched(bool on) => Message(on ? "OnEnable" : "OnDisable");

        // Calls a method by name (private or public, declared here or in a base script); true when one was found.
        internal bool Message(string methodName) => Message(methodName, null, false);
        internal bool Message(string methodName, object arg) => Message(methodName, arg, true);
        internal bool Message(string methodName, object arg, bool hasArg)
        {
            var key = (GetType(), methodName);
            if (!cache.TryGetValue(key, out var ms))
            {
                var list = new List<MethodInfo>();
                for (var t = GetType(); t != typeof(MonoBehaviour); t = t.BaseType)
                    foreach (var m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (m.Name == methodName && m.GetParameters().Length <= 1 && !m.IsGenericMethod) list.Add(m);
                cache[key] = ms = list.ToArray();
            }
            MethodInfo pick = null;
            foreach (var m in ms)
            {
                var ps = m.GetParameters();
                if (ps.Length == 1 && hasArg && (arg == null ? !ps[0].ParameterType.IsValueType : ps[0].ParameterType.IsInstanceOfType(arg))) { pick = m; break; }
                if (ps.Length == 0 && pick == null) pick = m;
            }
            if (pick == null) return false;
            Engine.Safe(() =>
            {
                var r = pick.Invoke(this, pick.GetParameters().Length == 1 ? new[] { arg } : null);
                if (r is IEnumerator e) StartCoroutine(e);
            });
            return true;
        }

        public static void print(object message) => Debug.Log(message);

        public void Invoke(string methodName, float time) => Engine.invokes.Add(new InvokeTimer { owner = this, name = methodName, due = Time.time + time, rate = -1f });
        public void InvokeRepeating(string methodName, float time, float repeatRate) => Engine.invokes.Add(new InvokeTimer { owner = this, name = methodName, due = Time.time + time, rate = repeatRate });

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (!go.activeInHierarchy)
            {
                Debug.LogError("no coroutine on '" + name + "': the object is inactive");
                return null;
            }
            var co = new Coroutine { owner = this, routine = routine };
            Engine.coroutines.Add(co);
            co.Step();
            return co;
        }
        public void StopCoroutine(Coroutine routine) => routine?.Stop();
        public void StopCoroutine(IEnumerator routine) => Engine.coroutines.Find(c => c.owner == this && c.routine == routine)?.Stop();
        public void StopAllCoroutines() { foreach (var c in Engine.coroutines.FindAll(c => c.owner == this)) c.Stop(); }
    }

    internal sealed class InvokeTimer
    {
        internal MonoBehaviour owner;
        internal string name;
        internal float due, rate;
        internal void Tick()
        {
            if (owner.destroyed) { Engine.invokes.Remove(this); return; }
            while (Time.time >= due && Engine.invokes.Contains(this))
            {
                // A repeat rate of zero or less makes the call only once here; Unity's
                // InvokeRepeating rejects such a rate.
                if (rate <= 0f) Engine.invokes.Remove(this); else due += rate;
                if (!owner.Message(name)) Debug.LogError("no method " + owner.GetType().Name + "." + name + " to invoke");
            }
        }
    }

    public sealed class WaitForSeconds
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame { }

    // Scene loads and web requests finish at once here; a coroutine waiting on one goes on next frame.
    public class AsyncOperation { }

    public sealed class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal bool done;
        object waitFor;
        int frame, phase;
        float since;

        internal void Stop() { done = true; Engine.coroutines.Remove(this); }

        internal void Step()
        {
            bool more = false;
            Engine.Safe(() => more = routine.MoveNext());
            if (done) return;
            if (!more) { Stop(); return; }
            waitFor = routine.Current;
            frame = Time.frameCount; phase = Engine.phase; since = Time.time;
            if (waitFor is IEnumerator nested) waitFor = owner.StartCoroutine(nested);
        }

        internal void Tick()
        {
            if (done) return;
            if (owner.destroyed) { Stop(); return; }
            // A WaitForEndOfFrame yielded outside the invoke and coroutine pass, such as from
            // Update, resumes in that same frame's pass, before LateUpdate. Unity resumes it after
            // LateUpdate and rendering. One yielded inside the pass waits for the next frame.
            bool ready = waitFor switch
            {
                WaitForEndOfFrame _ => Time.frameCount > frame || phase < 8,
                WaitForSeconds w => Time.time - since >= w.seconds,
                Coroutine c => c.done,
                _ => Time.frameCount > frame,
            };
            if (ready) Step();
        }
    }
}
