// Stand-in for Unity's Component, Behaviour, Transform and RectTransform (UnityEngine): hierarchy, positions, the scene-less GetChild rule.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject go;
        public GameObject gameObject => go;
        public Transform transform => go.transform;
        public override string name { get => go.name; set => go.name = value; }
        public string tag { get => go.tag; set => go.tag = value; }
        public T GetComponent<T>() => go.GetComponent<T>();
        public T[] GetComponents<T>() => go.GetComponents<T>();
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => go.GetComponentsInChildren<T>(includeInactive);

        internal override void DestroyNow()
        {
            if (destroyed) return;
            if (this is Behaviour b) { b.enabledSelf = false; b.Sync(); }
            if (this is MonoBehaviour mb)
            {
                if (mb.awoken) mb.Message("OnDestroy");
                foreach (var co in Engine.coroutines.ToArray()) if (co.owner == mb) co.Stop();
                Engine.invokes.RemoveAll(i => i.owner == mb);
                Engine.behaviours.Remove(mb);
            }
            go.components.Remove(this);
            destroyed = true;
        }
    }

    public class Behaviour : Component
    {
        internal bool enabledSelf = true;
        internal bool isOn;
        public bool enabled
        {
            get => enabledSelf;
            set { if (enabledSelf == value) return; enabledSelf = value; Sync(); }
        }
        public bool isActiveAndEnabled => enabledSelf && !destroyed && go.activeInHierarchy;

        internal bool held => go.building || Engine.deferring;
        internal virtual void Sync()
        {
            if (held) return;
            bool on = isActiveAndEnabled;
            if (on != isOn) { isOn = on; Switched(on); }
        }
        internal virtual void Switched(bool on) { }
    }

    public class Transform : Component, IEnumerable
    {
        internal Transform parentTr;
        internal readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Vector3 localScale = Vector3.one;
        internal Quaternion localRotation = Quaternion.identity;

        public Transform parent { get => parentTr; set => SetParent(value); }
        public int childCount => children.Count;
        internal Vector3 lossyScale => parentTr is null ? localScale : Vector3.Scale(parentTr.lossyScale, localScale);
        public Vector3 position
        {
            // Only the parents' scale is applied; unlike Unity, a parent's rotation never moves a
            // child's world position.
            get => parentTr is null ? localPosition : parentTr.position + Vector3.Scale(parentTr.lossyScale, localPosition);
            set => localPosition = parentTr is null ? value : Vector3.Unscale(value - parentTr.position, parentTr.lossyScale);
        }
        public Vector3 localEulerAngles { get => localRotation.eulerAngles; set => localRotation = Quaternion.Euler(value); }

        public void SetParent(Transform p) => SetParent(p, true);
        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (ReferenceEquals(p, parentTr)) return;
            var pos = position;
            parentTr?.children.Remove(this);
            parentTr = p;
            p?.children.Add(this);
            if (worldPositionStays) position = pos;
            go.Sync();
        }

        // Scene-less rule: a child asked for past the last one is made (empty) up to that index.
        public Transform GetChild(int index)
        {
            while (children.Count <= index) new GameObject("GameObject").transform.SetParent(this, false);
            // Unity throws for an index past the last child instead of making empty children.
            return children[index];
        }

        /// <summary>
        /// The translation is added along world axes; Unity's Translate defaults to the transform's
        /// own axes, so the two differ once the object is rotated.
        /// </summary>
        public void Translate(Vector3 translation) => position += translation;
        public IEnumerator GetEnumerator() => children.ToArray().GetEnumerator();
        public void Translate(float x, float y, float z) => position += new Vector3(x, y, z);
    }

    public sealed class RectTransform : Transform
    {
        public Vector2 sizeDelta = new Vector2(100f, 100f);
    }
}
