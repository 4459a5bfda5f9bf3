// Stand-in for Unity's 2D physics: colliders, bodies, raycasts and contact messages; shapes and overlaps only (no solver, no joints).
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    // A collider in world space: a circle (p == null) or a polygon / open chain.
    internal sealed class Shape2D
    {
        public Vector2 c;
        public float r;
        public Vector2[] p;
        public bool closed;
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;
        public Vector2 offset;

        internal virtual Vector2[] Local() => new Vector2[0];

        internal virtual Shape2D Shape() => new Shape2D { p = GetWorldShape(), closed = !(this is EdgeCollider2D) };

        public Vector2[] GetWorldShape() => Array.ConvertAll(Local(), v => (Vector2)transform.TransformPoint(v + offset));
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);

        internal override Vector2[] Local()
        {
            float x = size.x / 2, y = size.y / 2;
            return new[] { new Vector2(-x, -y), new Vector2(x, -y), new Vector2(x, y), new Vector2(-x, y) };
        }
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;

        internal override Vector2[] Local()
        {
            var l = new Vector2[16];
            for (int i = 0; i < 16; i++) l[i] = new Vector2(Mathf.Cos(i * Mathf.PI / 8), Mathf.Sin(i * Mathf.PI / 8)) * radius;
            return l;
        }

        internal override Shape2D Shape()
        {
            var s = transform.lossyScale;
            return new Shape2D { c = transform.TransformPoint(offset), r = radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Abs(s.y)) };
        }
    }

    public class PolygonCollider2D : Collider2D
    {
        Vector2[] pts = { new Vector2(-0.5f, -0.5f), new Vector2(0.5f, -0.5f), new Vector2(0.5f, 0.5f), new Vector2(-0.5f, 0.5f) };
        public Vector2[] points { get => (Vector2[])pts.Clone(); set => pts = (Vector2[])value.Clone(); }
        internal override Vector2[] Local() => pts;
    }

    public class EdgeCollider2D : Collider2D
    {
        Vector2[] pts = { new Vector2(-0.5f, 0), new Vector2(0.5f, 0) };
        public Vector2[] points { get => (Vector2[])pts.Clone(); set => pts = (Vector2[])value.Clone(); }
        internal override Vector2[] Local() => pts;
    }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float gravityScale = 1, mass = 1;
        public bool isKinematic;
        Vector2 force;
        Vector2? move;

        public Vector2 position
        {
            get => transform.position;
            set => transform.position = new Vector3(value.x, value.y, transform.position.z);
        }

        public void MovePosition(Vector2 p) => move = p;

        public void AddForce(Vector2 f) => force += f;

        internal void Integrate(float dt)
        {
            if (move.HasValue) position = move.Value;
            else
            {
                // A kinematic body moves by its velocity alone: no forces, no gravity.
                if (!isKinematic) velocity += (force / mass + new Vector2(0, -9.81f) * gravityScale) * dt;
                if (velocity != Vector2.zero) position += velocity * dt;
            }
            move = null;
            force = Vector2.zero;
        }
    }

    public struct ContactPoint2D
    {
        public Vector2 point, normal;
    }

    public class Collision2D
    {
        public Collider2D collider;
        public Transform transform;
        public GameObject gameObject;
        public ContactPoint2D[] contacts;
    }

    public struct RaycastHit2D
    {
        public Collider2D collider;
        public Vector2 point, normal;
        public float distance;
        public Transform transform => collider != null ? collider.transform : null;
        public static implicit operator bool(RaycastHit2D h) => h.collider != null;
    }

    public static class Physics2D
    {
        // Overlapping pairs remembered across frames; (a, b) equals (b, a).
        static HashSet<(Collider2D a, Collider2D b)> pairs = new HashSet<(Collider2D, Collider2D)>(new Pair());

        static Physics2D()
        {
            Engine.Resetting += () => pairs.Clear();
        }

        /// <summary>
        /// The default mask -1 takes in every layer, Ignore Raycast included; Unity's default is
        /// DefaultRaycastLayers, which leaves that layer out.
        /// </summary>
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance = Mathf.Infinity, int layerMask = -1)
        {
            var d = direction.normalized;
            var best = new RaycastHit2D();
            foreach (var c in Colliders(layerMask))
            {
                var s = c.Shape();
                float t = float.MaxValue, u;
                if (Contains(s, origin)) t = 0;
                else if (s.p == null)
                {
                    var f = origin - s.c;
                    float b = Vector2.Dot(f, d), disc = b * b - f.sqrMagnitude + s.r * s.r;
                    if (disc >= 0 && -b >= Mathf.Sqrt(disc)) t = -b - Mathf.Sqrt(disc);
                }
                else
                {
                    for (int i = 0; i < N(s); i++)
                        if (Cross(origin, d, s.p[i], B(s, i), float.MaxValue, out u) && u < t) t = u;
                }
                if (t <= distance && t < float.MaxValue && (best.collider == null || t < best.distance))
                {
                    var p = origin + d * t;
                    best = new RaycastHit2D { collider = c, point = p, distance = t, normal = t == 0 ? -d : Normal(s, p, origin) };
                }
            }
            return best;
        }

        /// <summary>
        /// Same default mask as Raycast: all layers, where Unity's default leaves out the Ignore
        /// Raycast layer.
        /// </summary>
        public static Collider2D[] OverlapCircleAll(Vector2 point, float radius, int layerMask = -1)
        {
            var q = new Shape2D { c = point, r = radius };
            return Colliders(layerMask).FindAll(c => Overlap(q, c.Shape(), out _)).ToArray();
        }

        /// <summary>
        /// Only OnCollisionEnter2D, OnTriggerEnter2D and OnTriggerExit2D are sent here; Unity also
        /// sends the Stay messages on each step and OnCollisionExit2D when a contact ends. Two
        /// kinematic bodies also get collision messages here, which Unity does not give by default.
        /// </summary>
        internal static void Step(float dt)
        {
            foreach (var b in Object.FindObjectsOfType<Rigidbody2D>()) b.Integrate(dt);
            var cs = Colliders(-1);
            var sh = cs.ConvertAll(c => c.Shape());
            var rb = cs.ConvertAll(c => c.gameObject.GetComponentInParent<Rigidbody2D>());
            var now = new HashSet<(Collider2D, Collider2D)>(new Pair());
            var sends = new List<Action>();
            for (int i = 0; i < cs.Count; i++)
            {
                for (int j = i + 1; j < cs.Count; j++)
                {
                    Collider2D a = cs[i], b = cs[j];
                    if (rb[i] == rb[j] || !Overlap(sh[i], sh[j], out var q) || !now.Add((a, b)) || pairs.Contains((a, b))) continue;
                    if (a.isTrigger || b.isTrigger)
                    {
                        sends.Add(() => { Send(a, "OnTriggerEnter2D", b); Send(b, "OnTriggerEnter2D", a); });
                        continue;
                    }
                    var n = Normal(sh[j], q, Mid(sh[i]));
                    Collision2D ca = Hit(b, rb[j], q, n), cb = Hit(a, rb[i], q, -n);
                    sends.Add(() => { Send(a, "OnCollisionEnter2D", ca); Send(b, "OnCollisionEnter2D", cb); });
                }
            }
            foreach (var (a, b) in pairs)
            {
                if (!now.Contains((a, b)) && Live(a) && Live(b) && (a.isTrigger || b.isTrigger))
                    sends.Add(() => { Send(a, "OnTriggerExit2D", b); Send(b, "OnTriggerExit2D", a); });
            }
            pairs = now;
            foreach (var s in sends) s();
        }

        static bool Live(Collider2D c) => c != null && c.enabled && c.gameObject.activeInHierarchy;

        static List<Collider2D> Colliders(int mask)
        {
            var l = new List<Collider2D>(Object.FindObjectsOfType<Collider2D>());
            l.RemoveAll(c => !Live(c) || ((1 << c.gameObject.layer) & mask) == 0);
            return l;
        }

        static Collision2D Hit(Collider2D c, Rigidbody2D body, Vector2 q, Vector2 n) => new Collision2D
        {
            collider = c,
            gameObject = c.gameObject,
            transform = body != null ? body.transform : c.transform,
            contacts = new[] { new ContactPoint2D { point = q, normal = n } }
        };

        static void Send(Collider2D c, string msg, object arg)
        {
            if (c == null) return;
            var go = c.gameObject;
            go.SendMessage(msg, arg, SendMessageOptions.DontRequireReceiver);
            var body = go.GetComponentInParent<Rigidbody2D>();
            if (body != null && body.gameObject != go) body.gameObject.SendMessage(msg, arg, SendMessageOptions.DontRequireReceiver);
        }

        // Segment i of a shape runs from s.p[i] to B(s, i), for i < N(s).
        static int N(Shape2D s) => s.closed ? s.p.Length : s.p.Length - 1;

        static Vector2 B(Shape2D s, int i) => s.p[(i + 1) % s.p.Length];

        static float Det(Vector2 v, Vector2 w) => v.x * w.y - v.y * w.x;

        // Where o + d*t (0 <= t <= max) crosses segment a-b.
        static bool Cross(Vector2 o, Vector2 d, Vector2 a, Vector2 b, float max, out float t)
        {
            var e = b - a;
            float den = Det(d, e), u = Det(a - o, d) / den;
            t = Det(a - o, e) / den;
            return den != 0 && t >= 0 && t <= max && u >= 0 && u <= 1;
        }

        static float SegDist(Vector2 p, Vector2 a, Vector2 b, out Vector2 x)
        {
            var e = b - a;
            x = a + e * (e.sqrMagnitude > 0 ? Mathf.Clamp01(Vector2.Dot(p - a, e) / e.sqrMagnitude) : 0);
            return (p - x).magnitude;
        }

        static bool Contains(Shape2D s, Vector2 p)
        {
            if (s.p == null) return (p - s.c).sqrMagnitude <= s.r * s.r;
            bool r = false;
            var v = s.p;
            for (int i = 0, j = v.Length - 1; s.closed && i < v.Length; j = i++)
                if ((v[i].y > p.y) != (v[j].y > p.y) && p.x < (v[j].x - v[i].x) * (p.y - v[i].y) / (v[j].y - v[i].y) + v[i].x) r = !r;
            return r;
        }

        static Vector2 Mid(Shape2D s)
        {
            if (s.p == null || s.p.Length == 0) return s.c;
            var m = Vector2.zero;
            foreach (var v in s.p) m += v;
            return m / s.p.Length;
        }

        // Surface normal of s near point q, turned to face toward.
        static Vector2 Normal(Shape2D s, Vector2 q, Vector2 toward)
        {
            var n = q - s.c;
            float best = float.MaxValue;
            for (int i = 0; s.p != null && i < N(s); i++)
            {
                float d = SegDist(q, s.p[i], B(s, i), out _);
                if (d < best)
                {
                    best = d;
                    var e = B(s, i) - s.p[i];
                    n = new Vector2(-e.y, e.x);
                }
            }
            if (n == Vector2.zero) n = toward - q;
            return (Vector2.Dot(n, toward - q) < 0 ? -n : n).normalized;
        }

        // Whether two shapes overlap; q is a point of the overlap.
        static bool Overlap(Shape2D a, Shape2D b, out Vector2 q)
        {
            if (a.p == null && b.p == null)
            {
                var d = b.c - a.c;
                float m = d.magnitude;
                q = a.c + d.normalized * ((m + a.r - b.r) / 2);
                return m <= a.r + b.r;
            }
            if (a.p == null || b.p == null)
            {
                Shape2D c = a.p == null ? a : b, s = a.p == null ? b : a;
                float best = float.MaxValue;
                q = c.c;
                for (int i = 0; i < N(s); i++)
                {
                    float d = SegDist(c.c, s.p[i], B(s, i), out var x);
                    if (d < best && (best = d) <= c.r) q = x;
                }
                return best <= c.r || Contains(s, c.c);
            }
            for (int i = 0; i < N(a); i++)
            {
                for (int j = 0; j < N(b); j++)
                {
                    var e = B(a, i) - a.p[i];
                    if (Cross(a.p[i], e, b.p[j], B(b, j), 1, out var t)) { q = a.p[i] + e * t; return true; }
                }
            }
            q = a.p.Length > 0 ? a.p[0] : Vector2.zero;
            if (a.p.Length > 0 && Contains(b, q)) return true;
            q = b.p.Length > 0 ? b.p[0] : Vector2.zero;
            return b.p.Length > 0 && Contains(a, q);
        }

        sealed class Pair : IEqualityComparer<(Collider2D a, Collider2D b)>
        {
            public bool Equals((Collider2D a, Collider2D b) x, (Collider2D a, Collider2D b) y) =>
                ReferenceEquals(x.a, y.a) && ReferenceEquals(x.b, y.b) || ReferenceEquals(x.a, y.b) && ReferenceEquals(x.b, y.a);

            public int GetHashCode((Collider2D a, Collider2D b) p) => RuntimeHelpers.GetHashCode(p.a) ^ RuntimeHelpers.GetHashCode(p.b);
        }
    }
}
