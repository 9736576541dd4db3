// Stand-in for the Unity engine's 2D physics: circle and box colliders in world space (boxes as
// axis-aligned), OnTriggerEnter2D sent on the frame two active colliders start to overlap when at
// least one is a trigger, and point queries (Raycast with no direction, OverlapPoint).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Colliders feed one overlap test, Physics2D.Overlap, which serves both the point queries and
    /// CheckTriggers. CheckTriggers keeps the pairs touching at its last call in a static set, so
    /// it sends only the pairs that are new. Unlike Unity, a trigger pair needs no Rigidbody2D,
    /// boxes ignore rotation, and only OnTriggerEnter2D is ever sent, never OnTriggerStay2D or
    /// OnTriggerExit2D.
    /// </summary>
    public class Collider2D : Behaviour
    {
        public bool isTrigger;
        public Vector2 offset;

        internal Vector2 Center { get { return transform.TransformPoint(offset); } }

        internal Vector2 Scale
        {
            get
            {
                Vector3 s = transform.lossyScale;
                return new Vector2(Math.Abs(s.x), Math.Abs(s.y));
            }
        }

        /// <summary>Half extents of the axis-aligned box around the collider.</summary>
        internal virtual Vector2 Extents { get { return Vector2.zero; } }

        public Bounds bounds { get { return new Bounds(Center, (Vector3)(Extents * 2)); } }

        public bool OverlapPoint(Vector2 p) { return Physics2D.Overlap(this, p, Vector2.zero, 0f); }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;

        internal override Vector2 Extents { get { Vector2 s = Scale; return new Vector2(size.x * s.x / 2, size.y * s.y / 2); } }
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;

        internal float WorldRadius { get { Vector2 s = Scale; return radius * Math.Max(s.x, s.y); } }

        internal override Vector2 Extents { get { float r = WorldRadius; return new Vector2(r, r); } }
    }

    public struct RaycastHit2D
    {
        public Collider2D collider { get; internal set; }
        public Vector2 point { get; internal set; }
        public Transform transform { get { return collider == null ? null : collider.transform; } }

        public static implicit operator bool(RaycastHit2D hit) { return hit.collider != null; }
    }

    public static class Physics2D
    {
        public const int DefaultRaycastLayers = -5;

        private static readonly HashSet<long> s_Touching = new HashSet<long>();

        private static bool Active(Collider2D c)
        {
            return !c.m_Destroyed && c.enabled && c.gameObject.activeInHierarchy;
        }

        private static List<Collider2D> ActiveColliders()
        {
            List<Collider2D> list = new List<Collider2D>();
            foreach (Collider2D c in Object.FindObjectsOfType<Collider2D>())
            {
                if (Active(c))
                    list.Add(c);
            }
            return list;
        }

        /// <summary>The topmost collider under the point; a direction is not followed.</summary>
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            // Distance is ignored as well as direction, so a hit reports the origin as its point,
            // whereas Unity reports where the ray meets the collider.
            Collider2D c = OverlapPoint(origin, layerMask);
            RaycastHit2D hit = new RaycastHit2D();
            if (c != null)
            {
                hit.collider = c;
                hit.point = origin;
            }
            return hit;
        }

        public static Collider2D OverlapPoint(Vector2 point, int layerMask = DefaultRaycastLayers)
        {
            List<Collider2D> all = ActiveColliders();
            for (int i = all.Count - 1; i >= 0; i--)
            {
                if ((layerMask & (1 << all[i].gameObject.layer)) != 0 && all[i].OverlapPoint(point))
                    return all[i];
            }
            return null;
        }

        /// <summary>Whether a collider overlaps a box of half extents ext (or a circle of radius r) at p.</summary>
        internal static bool Overlap(Collider2D a, Vector2 p, Vector2 ext, float r)
        {
            Vector2 ca = a.Center;
            CircleCollider2D circle = a as CircleCollider2D;
            if (circle != null)
            {
                float ra = circle.WorldRadius;
                if (ext == Vector2.zero)
                    return Vector2.Distance(ca, p) < ra + r;
                Vector2 nearest = new Vector2(Mathf.Clamp(ca.x, p.x - ext.x, p.x + ext.x), Mathf.Clamp(ca.y, p.y - ext.y, p.y + ext.y));
                return Vector2.Distance(ca, nearest) < ra;
            }
            Vector2 ea = a.Extents;
            if (ext == Vector2.zero && r > 0)
            {
                Vector2 nearest = new Vector2(Mathf.Clamp(p.x, ca.x - ea.x, ca.x + ea.x), Mathf.Clamp(p.y, ca.y - ea.y, ca.y + ea.y));
                return Vector2.Distance(p, nearest) < r;
            }
            return Math.Abs(ca.x - p.x) <= ea.x + ext.x && Math.Abs(ca.y - p.y) <= ea.y + ext.y;
        }

        private static bool Overlap(Collider2D a, Collider2D b)
        {
            CircleCollider2D cb = b as CircleCollider2D;
            return cb != null ? Overlap(a, cb.Center, Vector2.zero, cb.WorldRadius) : Overlap(a, b.Center, b.Extents, 0f);
        }

        /// <summary>
        /// Only pairs with a listener on either side are followed; a pair that stops touching, or whose
        /// collider goes inactive, can enter again.
        /// </summary>
        internal static void CheckTriggers()
        {
            List<Collider2D> all = ActiveColliders();
            HashSet<long> now = new HashSet<long>();
            List<KeyValuePair<Collider2D, Collider2D>> entered = new List<KeyValuePair<Collider2D, Collider2D>>();
            foreach (Collider2D a in all)
            {
                if (!Listens(a.gameObject))
                    continue;
                foreach (Collider2D b in all)
                {
                    if (a == b || a.gameObject == b.gameObject || (!a.isTrigger && !b.isTrigger) || !Overlap(a, b))
                        continue;
                    int x = Math.Min(a.m_InstanceID, b.m_InstanceID), y = Math.Max(a.m_InstanceID, b.m_InstanceID);
                    long key = ((long)x << 32) | (uint)y;
                    if (now.Add(key) && !s_Touching.Contains(key))
                        entered.Add(new KeyValuePair<Collider2D, Collider2D>(a, b));
                }
            }
            s_Touching.Clear();
            s_Touching.UnionWith(now);
            foreach (KeyValuePair<Collider2D, Collider2D> p in entered)
            {
                Send(p.Key, p.Value);
                Send(p.Value, p.Key);
            }
        }

        private static bool Listens(GameObject go)
        {
            foreach (Component c in go.m_Components)
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb != null && Engine.HasMessage(mb, "OnTriggerEnter2D", typeof(Collider2D)))
                    return true;
            }
            return false;
        }

        private static void Send(Collider2D to, Collider2D other)
        {
            if (!Active(to) || !Active(other))
                return;
            foreach (Component c in to.gameObject.m_Components.ToArray())
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb == null || mb.m_Destroyed || !mb.enabled)
                    continue;
                var m = Engine.FindMethod(mb.GetType(), "OnTriggerEnter2D", typeof(Collider2D), true);
                if (m != null)
                    Engine.Call(mb, m, new object[] { other });
            }
        }
    }
}
