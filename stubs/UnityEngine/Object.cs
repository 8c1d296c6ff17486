// Stand-in for Unity's Object (UnityEngine): names, "== null" for destroyed objects, Instantiate (deep copy) and Destroy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        string objName = "";

        public virtual string name { get => objName; set => objName = value; }

        public static bool operator ==(Object a, Object b)
        {
            bool an = a is null || a.destroyed, bn = b is null || b.destroyed;
            return an || bn ? an && bn : ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object o) => o is Object x ? this == x : o is null && destroyed;
        public override int GetHashCode() => RuntimeHelpers.GetHashCode(this);

        public static void Destroy(Object obj)
        {
            if (obj is null || obj.destroyed) return;
            if (!Engine.destroyQueue.Contains(obj)) Engine.destroyQueue.Add(obj);
        }
        internal virtual void DestroyNow() => destroyed = true;

        public static T Instantiate<T>(T original) where T : Object => Clone(original);

        static T Clone<T>(T original) where T : Object
        {
            var srcGo = original is Component c ? c.gameObject : original as GameObject;
            // Only a GameObject or a component can be copied in this stub; Unity also instantiates
            // other objects, such as a ScriptableObject, where this throws.
            if (srcGo is null) throw new ArgumentException("nothing to copy");
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            var go = CopyTree(srcGo, map);
            foreach (var o in map.Values) if (o is GameObject g && g != go) g.building = false;
            foreach (var pair in new List<KeyValuePair<object, object>>(map))
                if (pair.Key is Component from && !(from is Transform))
                {
                    CopyFields(from, pair.Value, from.GetType(), map);
                    if (from is Behaviour b) ((Behaviour)pair.Value).enabledSelf = b.enabledSelf;
                }
            go.name = srcGo.name + "(Clone)";
            go.transform.position = srcGo.transform.position;
            go.building = false;
            go.Sync();
            return (T)map[original];
        }

        static GameObject CopyTree(GameObject src, Dictionary<object, object> map)
        {
            var go = new GameObject(src.name) { building = true, tag = src.tag };
            go.SetActiveQuiet(src.activeSelf);
            map[src] = go;
            map[src.transform] = go.transform;
            go.transform.localPosition = src.transform.localPosition;
            go.transform.localScale = src.transform.localScale;
            go.transform.localRotation = src.transform.localRotation;
            ((RectTransform)go.transform).sizeDelta = ((RectTransform)src.transform).sizeDelta;
            foreach (var comp in src.components)
                if (!(comp is Transform)) map[comp] = go.AddComponent(comp.GetType());
            foreach (var child in src.transform.children)
            {
                var cg = CopyTree(child.gameObject, map);
                cg.transform.SetParent(go.transform, false);
            }
            return go;
        }

        // Copies every instance field declared below the engine's base classes (private ones too), remapping references into the copy.
        static void CopyFields(object from, object to, Type t, Dictionary<object, object> map)
        {
            // Unlike Unity, which copies only serialized fields and leaves the others at their
            // defaults, non-serialized fields and dictionaries are copied as well.
            for (; t != null && t != typeof(Object) && t != typeof(Component) && t != typeof(Behaviour) && t != typeof(MonoBehaviour); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    f.SetValue(to, CopyValue(f.GetValue(from), map));
        }

        static object CopyValue(object v, Dictionary<object, object> map)
        {
            if (v is null || v is string || v.GetType().IsValueType) return v;
            if (v is Object o) return map.TryGetValue(o, out var m) ? m : o;
            if (map.TryGetValue(v, out var done)) return done;
            var t = v.GetType();
            if (v is Array a)
            {
                var na = Array.CreateInstance(t.GetElementType(), a.Length);
                map[v] = na;
                for (int i = 0; i < a.Length; i++) na.SetValue(CopyValue(a.GetValue(i), map), i);
                return na;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var nl = (IList)Activator.CreateInstance(t);
                map[v] = nl;
                foreach (var e in (IList)v) nl.Add(CopyValue(e, map));
                return nl;
            }
            if (v is IDictionary d && t.IsGenericType)
            {
                var nd = (IDictionary)Activator.CreateInstance(t);
                map[v] = nd;
                foreach (DictionaryEntry e in d) nd[CopyValue(e.Key, map)] = CopyValue(e.Value, map);
                return nd;
            }
            if (JsonUtility.IsScriptClass(t))
            {
                var n = RuntimeHelpers.GetUninitializedObject(t);
                map[v] = n;
                CopyFields(v, n, t, map);
                return n;
            }
            return v;
        }
    }
}
