// Stand-in for the Unity engine, not Unity: a plain 2D physics of boxes (gravity, push-out,
// contacts with their normals, collision and trigger messages, raycasts). See shared/STANDIN.md.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum CollisionDetectionMode2D { Discrete, Continuous }

    public enum RigidbodyType2D { Dynamic, Kinematic, Static }

    public class PhysicsMaterial2D : Object { }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;
        public PhysicsMaterial2D sharedMaterial;

        internal virtual Rect Box => new Rect(transform.position.x, transform.position.y, 0, 0);
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;

        /// <summary>
        /// The box has no offset and ignores rotation and parent scale, taking only position and
        /// localScale, while Unity's box follows the full transform.
        /// </summary>
        internal override Rect Box
        {
            get
            {
                var p = transform.position;
                var s = transform.localScale;
                float w = Math.Abs(size.x * s.x), h = Math.Abs(size.y * s.y);
                return new Rect(p.x - w / 2, p.y - h / 2, w, h);
            }
        }
    }

    public class PolygonCollider2D : Collider2D
    {
        public int pathCount;
        Vector2[] path = new Vector2[0];

        /// <summary>
        /// The index is ignored and each call replaces the whole path, and points are added to the
        /// position unscaled, unlike Unity, which keeps every path and applies the transform.
        /// </summary>
        public void SetPath(int index, Vector2[] points) => path = points;

        internal override Rect Box
        {
            get
            {
                var p = transform.position;
                if (path.Length == 0) return base.Box;
                return Rect.MinMaxRect(path.Min(v => v.x) + p.x, path.Min(v => v.y) + p.y, path.Max(v => v.x) + p.x, path.Max(v => v.y) + p.y);
            }
        }
    }

    public class Collision2D
    {
        public Collider2D collider { get; internal set; }
        public GameObject gameObject => collider.gameObject;
    }

    public struct ContactFilter2D
    {
        public bool useNormalAngle;
        public float minNormalAngle;
        public float maxNormalAngle;
    }

    public struct RaycastHit2D
    {
        public Collider2D collider { get; internal set; }
        public Transform transform => collider?.transform;
    }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float gravityScale = 1;
        public RigidbodyType2D bodyType;
        public CollisionDetectionMode2D collisionDetectionMode;
        [NonSerialized] internal Vector2? target;

        public bool isKinematic
        {
            get => bodyType == RigidbodyType2D.Kinematic;
            set => bodyType = value ? RigidbodyType2D.Kinematic : RigidbodyType2D.Dynamic;
        }

        public Vector2 position
        {
            get => transform.position;
            set => transform.position = new Vector3(value.x, value.y, transform.position.z);
        }

        public void MovePosition(Vector2 position) => target = position;

        /// <summary>
        /// Mass is ignored and a step of 1/60 is assumed, whereas Unity divides by mass and applies
        /// the force over its own physics step.
        /// </summary>
        public void AddForce(Vector2 force) => velocity += force * (1f / 60);

        public bool IsTouching(ContactFilter2D contactFilter) =>
            Physics2D.Solid().Any(other => other.gameObject != gameObject && GetComponents<Collider2D>().Any(own =>
                Physics2D.Angle(own.Box, other.Box) is float angle && (!contactFilter.useNormalAngle ||
                    angle >= contactFilter.minNormalAngle && angle <= contactFilter.maxNormalAngle)));
    }

    public static class Physics2D
    {
        const float Touch = 0.01f, Overlap = 1e-4f;
        static readonly HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();

        static IEnumerable<Collider2D> All() =>
            Engine.Live().SelectMany(go => go.components.OfType<Collider2D>());

        internal static IEnumerable<Collider2D> Solid() => All().Where(c => !c.isTrigger);

        static float OverlapX(Rect a, Rect b) => Math.Min(a.xMax, b.xMax) - Math.Max(a.xMin, b.xMin);
        static float OverlapY(Rect a, Rect b) => Math.Min(a.yMax, b.yMax) - Math.Max(a.yMin, b.yMin);

        /// <summary>The contact normal's angle in degrees for the body's box against the other's,
        /// along the axis of least overlap; null when they do not touch.</summary>
        internal static float? Angle(Rect body, Rect other)
        {
            float ox = OverlapX(body, other), oy = OverlapY(body, other);
            if (ox < -Touch || oy < -Touch) return null;
            if (ox < oy) return body.center.x < other.center.x ? 180 : 0;
            return body.center.y < other.center.y ? 270 : 90;
        }

        internal static void Step(float step)
        {
            foreach (var rb in Engine.Live().SelectMany(go => go.components.OfType<Rigidbody2D>()).ToList())
            {
                if (rb.target is Vector2 target)
                {
                    rb.position = target;
                    rb.target = null;
                }
                else
                {
                    // A Static body gets gravity and push-out here just like a Dynamic one,
                    // because only Kinematic is checked, while Unity leaves static bodies in
                    // place.
                    if (!rb.isKinematic) rb.velocity += Vector2.up * (-9.81f * rb.gravityScale * step);
                    rb.position += rb.velocity * step;
                }
                if (!rb.isKinematic) PushOut(rb);
            }
            var colliders = All().ToList();
            touching.RemoveWhere(pair => pair.Item1.destroyed || pair.Item2.destroyed);
            for (int i = 0; i < colliders.Count; i++)
            {
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider2D a = colliders[i], b = colliders[j];
                    if (a.gameObject == b.gameObject || a.GetComponent<Rigidbody2D>() == null && b.GetComponent<Rigidbody2D>() == null) continue;
                    bool trigger = a.isTrigger || b.isTrigger, now = Angle(a.Box, b.Box) != null;
                    if (now && touching.Add((a, b)))
                    {
                        Notify(a, b, trigger ? "OnTriggerEnter2D" : "OnCollisionEnter2D");
                    }
                    else if (!now && touching.Remove((a, b)) && trigger)
                    {
                        Notify(a, b, "OnTriggerExit2D");
                    }
                }
            }
        }

        static void Notify(Collider2D a, Collider2D b, string message)
        {
            bool trigger = message != "OnCollisionEnter2D";
            GameObject ga = a.gameObject, gb = b.gameObject;
            Engine.SendToObject(ga, message, trigger ? b : new Collision2D { collider = b });
            Engine.SendToObject(gb, message, trigger ? a : new Collision2D { collider = a });
        }

        /// <summary>Pushes the body out of every solid collider of another object along the axis of
        /// least overlap, zeroing that part of its velocity.</summary>
        static void PushOut(Rigidbody2D rb)
        {
            foreach (var own in rb.GetComponents<Collider2D>().Where(c => !c.isTrigger))
            {
                foreach (var other in Solid().Where(c => c.gameObject != rb.gameObject).ToList())
                {
                    Rect a = own.Box, b = other.Box;
                    float ox = OverlapX(a, b), oy = OverlapY(a, b);
                    if (ox <= Overlap || oy <= Overlap) continue;
                    if (ox < oy)
                    {
                        rb.position += new Vector2(a.center.x < b.center.x ? -ox : ox, 0);
                        rb.velocity.x = 0;
                    }
                    else
                    {
                        rb.position += new Vector2(0, a.center.y < b.center.y ? -oy : oy);
                        rb.velocity.y = 0;
                    }
                }
            }
        }

        /// <summary>The nearest solid collider whose box the segment crosses, leaving out those that
        /// contain the origin.</summary>
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance)
        {
            var d = direction.normalized;
            Collider2D best = null;
            float nearest = float.MaxValue;
            foreach (var c in Solid())
            {
                var box = c.Box;
                // By default Unity's raycast also reports colliders that contain the origin, and
                // trigger colliders too, and both are skipped here.
                if (origin.x >= box.xMin && origin.x <= box.xMax && origin.y >= box.yMin && origin.y <= box.yMax) continue;
                float enter = 0, exit = distance;
                if (!Slab(origin.x, d.x, box.xMin, box.xMax, ref enter, ref exit) || !Slab(origin.y, d.y, box.yMin, box.yMax, ref enter, ref exit)) continue;
                if (enter < nearest)
                {
                    nearest = enter;
                    best = c;
                }
            }
            return new RaycastHit2D { collider = best };
        }

        static bool Slab(float origin, float direction, float min, float max, ref float enter, ref float exit)
        {
            if (Math.Abs(direction) < 1e-6f) return origin >= min && origin <= max;
            float t1 = (min - origin) / direction, t2 = (max - origin) / direction;
            enter = Math.Max(enter, Math.Min(t1, t2));
            exit = Math.Min(exit, Math.Max(t1, t2));
            return enter <= exit;
        }
    }
}
