// Stand-in for Unity's 2D physics (UnityEngine): box, circle and polygon (as a box) colliders; point raycasts and trigger overlaps.
namespace UnityEngine
{
    public abstract class Collider2D : Behaviour
    {
        internal Vector2 center { get { var p = transform.position; return new Vector2(p.x, p.y); } }
        internal abstract Vector2 half { get; }
        internal virtual float scaledRadius => -1f;

        internal bool Contains(Vector2 p)
        {
            var c = center;
            if (scaledRadius >= 0f) return (p - c).sqrMagnitude <= scaledRadius * scaledRadius;
            var h = half;
            return Mathf.Abs(p.x - c.x) <= h.x && Mathf.Abs(p.y - c.y) <= h.y;
        }

        internal bool Overlaps(Collider2D o)
        {
            Vector2 a = center, b = o.center;
            if (scaledRadius >= 0f && o.scaledRadius >= 0f) return (a - b).magnitude <= scaledRadius + o.scaledRadius;
            if (scaledRadius >= 0f || o.scaledRadius >= 0f)
            {
                var circle = scaledRadius >= 0f ? this : o;
                var box = circle == this ? o : this;
                Vector2 cc = circle.center, bc = box.center, h = box.half;
                var near = new Vector2(Mathf.Clamp(cc.x, bc.x - h.x, bc.x + h.x), Mathf.Clamp(cc.y, bc.y - h.y, bc.y + h.y));
                return (cc - near).magnitude <= circle.scaledRadius;
            }
            Vector2 ha = half, hb = o.half;
            return Mathf.Abs(a.x - b.x) <= ha.x + hb.x && Mathf.Abs(a.y - b.y) <= ha.y + hb.y;
        }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;
        /// <summary>
        /// Rotation is ignored and there is no offset, so the box always stays axis-aligned around
        /// the transform position; Unity's box turns with the transform and is shifted by its
        /// offset.
        /// </summary>
        internal override Vector2 half { get { var s = transform.lossyScale; return new Vector2(Mathf.Abs(size.x * s.x) / 2f, Mathf.Abs(size.y * s.y) / 2f); } }
    }

    /// <summary>
    /// Unity's PolygonCollider2D tests its polygon points; here it is a BoxCollider2D, so it hits
    /// as a box of size (1 by 1 unless set).
    /// </summary>
    public class PolygonCollider2D : BoxCollider2D { }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;
        internal override Vector2 half => new Vector2(scaledRadius, scaledRadius);
        internal override float scaledRadius { get { var s = transform.lossyScale; return radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Abs(s.y)); } }
    }

    public struct RaycastHit2D
    {
        public Collider2D collider;
        public Transform transform => collider != null ? collider.transform : null;
    }

    public static class Physics2D
    {
        // With a zero (or into-the-screen) direction this is a point query: the top collider under origin.
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction) => Raycast(origin, direction, Mathf.Infinity);
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance)
            => new RaycastHit2D { collider = OverlapPoint(origin) };

        // Top = nearest the camera (smallest z), then the latest made.
        internal static Collider2D OverlapPoint(Vector2 point)
        {
            Collider2D best = null;
            foreach (var g in Engine.objects)
            {
                if (g.destroyed || !g.activeInHierarchy) continue;
                foreach (var c in g.components)
                    if (c is Collider2D col && col.enabled && col.Contains(point)
                        && (best is null || col.transform.position.z <= best.transform.position.z)) best = col;
            }
            return best;
        }
    }
}
