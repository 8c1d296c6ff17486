// Stand-in for Unity's Camera (UnityEngine): the orthographic main camera's screen/world conversions; nothing is drawn.
namespace UnityEngine
{
    public sealed class Camera : Behaviour
    {
        internal static Camera cached;
        public float orthographicSize = 5f;
        float aspect => (float)Screen.width / Screen.height;

        // The first active camera tagged MainCamera; in a scene that has none, one is made at (0, 0, -10).
        public static Camera main
        {
            get
            {
                if (cached != null && cached.isActiveAndEnabled && cached.tag == "MainCamera") return cached;
                foreach (var g in Engine.objects)
                    if (g.tag == "MainCamera" && g.activeInHierarchy)
                        foreach (var c in g.components) if (c is Camera cam && cam.enabled) return cached = cam;
                // Unity's Camera.main returns null here rather than making a camera.
                var go = new GameObject("Main Camera") { tag = "MainCamera" };
                go.transform.position = new Vector3(0f, 0f, -10f);
                return cached = go.AddComponent<Camera>();
            }
        }

        /// <summary>
        /// This works as for an unrotated orthographic camera; unlike Unity, the camera's rotation
        /// is ignored.
        /// </summary>
        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            var c = transform.position;
            return new Vector3(c.x + (p.x / Screen.width - 0.5f) * 2f * orthographicSize * aspect,
                               c.y + (p.y / Screen.height - 0.5f) * 2f * orthographicSize, c.z + p.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 w)
        {
            var c = transform.position;
            return new Vector3(((w.x - c.x) / (2f * orthographicSize * aspect) + 0.5f) * Screen.width,
                               ((w.y - c.y) / (2f * orthographicSize) + 0.5f) * Screen.height, w.z - c.z);
        }

        /// <summary>
        /// The direction is always +z, while Unity's orthographic ray follows the camera's forward
        /// axis.
        /// </summary>
        public Ray ScreenPointToRay(Vector3 p) => new Ray(ScreenToWorldPoint(new Vector3(p.x, p.y, 0f)), Vector3.forward);
    }

    public struct Ray
    {
        public Vector3 origin, direction;
        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction; }
    }
}
