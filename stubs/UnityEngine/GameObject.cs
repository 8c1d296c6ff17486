// Stand-in for Unity's GameObject (UnityEngine): components, activation (Awake/OnEnable/OnDisable), the scene-less GetComponent rule.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool building;
        bool active = true;

        public string tag = "Untagged";

        public GameObject(string name)
        {
            this.name = name;
            Engine.objects.Add(this);
            // Each new object gets a RectTransform as its transform, while a plain Unity
            // GameObject gets a Transform.
            components.Add(new RectTransform { go = this });
        }

        public Transform transform => (Transform)components[0];
        public bool activeSelf => active;
        public bool activeInHierarchy => active && !destroyed && (transform.parent is null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (active == value) return;
            active = value;
            Sync();
        }
        internal void SetActiveQuiet(bool value) => active = value;

        // Brings every behaviour below this object in line with its activation (Awake, OnEnable, OnDisable; coroutines stop).
        internal void Sync()
        {
            if (building || destroyed || Engine.deferring) return;
            foreach (var c in components.ToArray()) if (c is Behaviour b && !b.destroyed) b.Sync();
            if (!activeInHierarchy)
                foreach (var co in Engine.coroutines.ToArray()) if (co.owner.go == this) co.Stop();
            foreach (var child in transform.children.ToArray()) child.gameObject.Sync();
        }

        /// <summary>
        /// Any tag without a match gives an empty array; Unity throws for a tag that is not defined
        /// in the project.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag) => Engine.objects.FindAll(g => g.tag == tag && g.activeInHierarchy).ToArray();

        public T GetComponent<T>()
        {
            foreach (var c in components) if (c is T t) return t;
            // A missing engine component type is added and returned; Unity's GetComponent returns
            // null instead.
            return BuiltIn(typeof(T)) ? (T)(object)AddComponent(typeof(T)) : default;
        }
        static bool BuiltIn(Type t) => t.Namespace != null && t.Namespace.StartsWith("UnityEngine") && !t.IsAbstract
            && typeof(Component).IsAssignableFrom(t) && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component);

        public T[] GetComponents<T>() => components.FindAll(c => c is T).ConvertAll(c => (T)(object)c).ToArray();

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var list = new List<T>();
            Collect(this, list, includeInactive);
            return list.ToArray();
        }
        static void Collect<T>(GameObject g, List<T> list, bool inactive)
        {
            if (!inactive && !g.activeInHierarchy) return;
            foreach (var c in g.components) if (c is T t) list.Add(t);
            foreach (var ch in g.transform.children) Collect(ch.gameObject, list, inactive);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            c.go = this;
            components.Add(c);
            FillSerialized(c, 0);
            if (c is MonoBehaviour mb) Engine.behaviours.Add(mb);
            if (!building && c is Behaviour b) b.Sync();
            return c;
        }

        // Like Unity's serializer: no null public array, List, string or [Serializable]-class field.
        static void FillSerialized(object o, int depth)
        {
            for (var t = o.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.GetValue(o) != null || f.IsInitOnly || !f.IsPublic || f.IsDefined(typeof(NonSerializedAttribute))) continue;
                    var ft = f.FieldType;
                    object v = null;
                    if (ft == typeof(string)) v = "";
                    else if (ft.IsArray) v = Array.CreateInstance(ft.GetElementType(), 0);
                    else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>)) v = Activator.CreateInstance(ft);
                    else if (JsonUtility.IsScriptClass(ft) && !ft.IsAbstract && depth < 5)
                    {
                        v = ft.GetConstructor(Type.EmptyTypes) != null ? Activator.CreateInstance(ft) : RuntimeHelpers.GetUninitializedObject(ft);
                        FillSerialized(v, depth + 1);
                    }
                    if (v != null) f.SetValue(o, v);
                }
        }

        internal override void DestroyNow()
        {
            if (destroyed) return;
            foreach (var child in transform.children.ToArray()) child.gameObject.DestroyNow();
            foreach (var c in components.ToArray()) if (!(c is Transform)) c.DestroyNow();
            transform.SetParent(null, false);
            destroyed = true;
            transform.destroyed = true;
            Engine.objects.Remove(this);
        }
    }
}
