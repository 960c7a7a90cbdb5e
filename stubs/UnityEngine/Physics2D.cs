// Stand-in for Unity (UnityEngine): not the real engine. 2D colliders and the ray and circle queries over them.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public struct Ray
    {
        public Vector3 origin, direction;
        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
    }

    public struct RaycastHit2D
    {
        public Collider2D collider;
        public float distance;
        public Transform transform => collider != null ? collider.transform : null;
    }

    /// <summary>Queries see enabled colliders (triggers too) on active objects, in world space on x and y.</summary>
    public static class Physics2D
    {
        static IEnumerable<Collider2D> Colliders() => Object.FindObjectsOfType<Collider2D>().Where(c => c.enabled);

        /// <summary>A zero direction gives every collider under the origin; otherwise the colliders
        /// the segment from origin along direction (up to distance) meets, nearest first.</summary>
        public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction, float distance = Mathf.Infinity)
        {
            Vector2 d = direction.normalized;
            var hits = new List<RaycastHit2D>();
            foreach (Collider2D c in Colliders())
            {
                float t = c.Cast(origin, d, distance);
                if (t >= 0) hits.Add(new RaycastHit2D { collider = c, distance = t });
            }
            return hits.OrderBy(h => h.distance).ToArray();
        }

        public static Collider2D[] OverlapCircleAll(Vector2 point, float radius) =>
            Colliders().Where(c => c.Overlaps(point, radius)).ToArray();
    }

    /// <summary>The base collider: a box the size of its bounds (an axis-aligned world box).</summary>
    public abstract class Collider2D : Behaviour
    {
        public bool isTrigger;
        public abstract Bounds bounds { get; }

        /// <summary>Distance along the unit (or zero) direction d where the segment first meets the
        /// shape (0 when the origin is inside), or -1 for a miss.</summary>
        internal virtual float Cast(Vector2 o, Vector2 d, float max)
        {
            Bounds b = bounds;
            float tMin = 0, tMax = max;
            for (int axis = 0; axis < 2; axis++)
            {
                float oa = axis == 0 ? o.x : o.y, da = axis == 0 ? d.x : d.y;
                float lo = axis == 0 ? b.min.x : b.min.y, hi = axis == 0 ? b.max.x : b.max.y;
                if (Math.Abs(da) < 1e-7f) { if (oa < lo || oa > hi) return -1; continue; }
                float t1 = (lo - oa) / da, t2 = (hi - oa) / da;
                tMin = Math.Max(tMin, Math.Min(t1, t2));
                tMax = Math.Min(tMax, Math.Max(t1, t2));
                if (tMin > tMax) return -1;
            }
            return tMin;
        }

        internal virtual bool Overlaps(Vector2 p, float r)
        {
            Bounds b = bounds;
            Vector2 nearest = new Vector2(Mathf.Clamp(p.x, b.min.x, b.max.x), Mathf.Clamp(p.y, b.min.y, b.max.y));
            return (nearest - p).sqrMagnitude <= r * r;
        }

        /// <summary>World bounds of a local box of this size centred on the transform, scaled and turned with it.</summary>
        protected Bounds BoxBounds(Vector2 size)
        {
            Vector3 s = Vector3.Scale(size, transform.lossyScale) * 0.5f;
            Quaternion q = transform.rotation;
            float hx = 0, hy = 0;
            foreach (Vector3 corner in new[] { new Vector3(s.x, s.y), new Vector3(s.x, -s.y) })
            {
                Vector3 c = q * corner;
                hx = Math.Max(hx, Math.Abs(c.x)); hy = Math.Max(hy, Math.Abs(c.y));
            }
            return new Bounds(transform.position, new Vector3(2 * hx, 2 * hy, 0));
        }

        /// <summary>The local size of the sprite on this object, 1x1 without one.</summary>
        protected Vector2 SpriteSize()
        {
            SpriteRenderer r = GetComponent<SpriteRenderer>();
            return r != null && r.sprite != null ? (Vector2)r.sprite.bounds.size : Vector2.one;
        }
    }

    /// <summary>Its size is the sprite's.</summary>
    public class BoxCollider2D : Collider2D
    {
        public override Bounds bounds => BoxBounds(SpriteSize());
    }

    /// <summary>Its shape is the sprite's box.</summary>
    public class PolygonCollider2D : Collider2D
    {
        public override Bounds bounds => BoxBounds(SpriteSize());
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;
        float WorldRadius { get { Vector3 s = transform.lossyScale; return radius * Math.Max(Math.Abs(s.x), Math.Abs(s.y)); } }
        public override Bounds bounds { get { float r = WorldRadius; return new Bounds(transform.position, new Vector3(2 * r, 2 * r, 0)); } }

        internal override float Cast(Vector2 o, Vector2 d, float max)
        {
            Vector2 f = o - (Vector2)transform.position;
            float r = WorldRadius, c = f.sqrMagnitude - r * r;
            if (c <= 0) return 0;
            float b = f.x * d.x + f.y * d.y, disc = b * b - c;
            if (d.sqrMagnitude == 0 || disc < 0) return -1;
            float t = -b - (float)Math.Sqrt(disc);
            return t >= 0 && t <= max ? t : -1;
        }

        internal override bool Overlaps(Vector2 p, float r) => Vector2.Distance(p, transform.position) <= r + WorldRadius;
    }
}
