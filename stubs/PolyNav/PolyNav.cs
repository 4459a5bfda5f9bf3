// Stand-in for PolyNav (Gavalakis): shortest 2D paths around collider polygons (a visibility graph), and agents that walk them.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace PolyNav
{
    public class Polygon
    {
        public Vector2[] points;
        public Polygon(Vector2[] points) { this.points = points; }
    }

    public class PolyMap
    {
        public Polygon masterPolygon;
        public Polygon[] obstaclePolygons;

        public PolyMap(Polygon masterPolygon, params Polygon[] obstaclePolygons)
        {
            this.masterPolygon = masterPolygon;
            this.obstaclePolygons = obstaclePolygons;
        }
    }

    public class PolyNav2D : MonoBehaviour
    {
        public static PolyNav2D current;
        // Layers whose colliders are obstacles.
        public int obstacleMask = -1;
        // How far obstacles are grown (and the outline shrunk).
        public float inflateRadius = 0.1f;

        const float E = 1e-3f;
        PolyMap customMap;
        List<Shape> shapes;   // grown obstacles, and the shrunk outline if any
        List<Vector2> nodes;  // their free corners
        bool[,] seen;         // which corners see each other

        static PolyNav2D()
        {
            Engine.Resetting += () => current = null;
        }

        void Awake() { current = this; }
        void OnEnable() { current = this; }
        void Start() { UpdataRegenerate(); }

        public void SetCustomMap(PolyMap map)
        {
            customMap = map;
            UpdataRegenerate();
        }

        // Takes the obstacles anew and rebuilds the graph.
        public void UpdataRegenerate()
        {
            shapes = new List<Shape>();
            if (customMap != null)
            {
                if (customMap.masterPolygon != null) shapes.Add(new Shape(Grow(customMap.masterPolygon.points, -inflateRadius), -1));
                foreach (Polygon p in customMap.obstaclePolygons) shapes.Add(new Shape(Grow(p.points, inflateRadius), 1));
            }
            else
            {
                foreach (Collider2D c in FindObjectsOfType<Collider2D>())
                {
                    if (c.enabled && !c.isTrigger && !(c is EdgeCollider2D) && (obstacleMask & 1 << c.gameObject.layer) != 0 && c.GetWorldShape().Length > 2)
                    {
                        shapes.Add(new Shape(Grow(c.GetWorldShape(), inflateRadius), 1));
                    }
                }
            }
            nodes = shapes.SelectMany(h => h.p).Where(p => !Blocked(p, null)).ToList();
            seen = new bool[nodes.Count, nodes.Count];
            for (int i = 0; i < nodes.Count; i++)
            {
                for (int j = i + 1; j < nodes.Count; j++) seen[i, j] = seen[j, i] = Clear(nodes[i], nodes[j], null);
            }
        }

        // Calls back at once with start, the corners, end; or null when end can't be reached.
        public void FindPath(Vector2 start, Vector2 end, Action<Vector2[]> callback)
        {
            if (nodes == null) UpdataRegenerate();
            callback(Path(start, end));
        }

        // Dijkstra over the corners; node n is the end.
        Vector2[] Path(Vector2 s, Vector2 e)
        {
            if (Blocked(e, null)) return null;
            // A start inside a shape only has to get out of it: that shape doesn't count for the first leg.
            List<Shape> skip = shapes.Where(h => Blocked(s, h)).ToList();
            if (Clear(s, e, skip)) return new[] { s, e };
            int n = nodes.Count;
            var dist = new float[n + 1];
            var prev = Enumerable.Repeat(-1, n + 1).ToArray();
            var done = new bool[n + 1];
            for (int i = 0; i <= n; i++) dist[i] = i < n && Clear(s, nodes[i], skip) ? (nodes[i] - s).magnitude : float.PositiveInfinity;
            while (true)
            {
                int u = -1;
                for (int i = 0; i <= n; i++) if (!done[i] && (u < 0 || dist[i] < dist[u])) u = i;
                if (u < 0 || float.IsPositiveInfinity(dist[u])) return null;
                if (u == n) break;
                done[u] = true;
                for (int v = 0; v <= n; v++)
                {
                    if (done[v] || (v < n ? !seen[u, v] : !Clear(nodes[u], e, null))) continue;
                    float d = dist[u] + ((v < n ? nodes[v] : e) - nodes[u]).magnitude;
                    if (d < dist[v])
                    {
                        dist[v] = d;
                        prev[v] = u;
                    }
                }
            }
            var path = new List<Vector2> { e };
            for (int i = prev[n]; i >= 0; i = prev[i]) path.Insert(0, nodes[i]);
            return path.Prepend(s).ToArray();
        }

        // Inside an obstacle or outside the outline (only: that shape alone).
        bool Blocked(Vector2 p, Shape only)
        {
            return shapes.Any(h => (only == null || only == h) && Side(h.p, p) == h.side);
        }

        // A segment may touch or run along borders, but not cross an obstacle's inside or leave the outline.
        bool Clear(Vector2 a, Vector2 b, List<Shape> skip)
        {
            foreach (Shape h in shapes)
            {
                bool apart = h.side > 0 && (Mathf.Min(a.x, b.x) > h.hi.x || Mathf.Min(a.y, b.y) > h.hi.y || Mathf.Max(a.x, b.x) < h.lo.x || Mathf.Max(a.y, b.y) < h.lo.y);
                if (!apart && (skip == null || !skip.Contains(h)) && Cuts(h.p, a, b, h.side)) return false;
            }
            return true;
        }

        // Splits a-b where it meets the polygon and tests the middle of each piece against the side given.
        static bool Cuts(Vector2[] q, Vector2 a, Vector2 b, int side)
        {
            Vector2 d = b - a;
            float dd = d.sqrMagnitude;
            if (dd < 1e-12f) return false;
            var ts = new List<float> { 0, 1 };
            for (int i = 0, j = q.Length - 1; i < q.Length; j = i++)
            {
                Vector2 f = q[i] - q[j], w = q[j] - a;
                float den = Cross(d, f);
                if (Mathf.Abs(den) > 1e-9f)
                {
                    float t = Cross(w, f) / den, u = Cross(w, d) / den;
                    if (t > 0 && t < 1 && u >= 0 && u <= 1) ts.Add(t);
                }
                if (SegDist2(q[i], a, b) < E * E) ts.Add(Mathf.Clamp01(Vector2.Dot(q[i] - a, d) / dd));
            }
            ts.Sort();
            for (int k = 1; k < ts.Count; k++)
            {
                if (ts[k] - ts[k - 1] > 1e-6f && Side(q, a + d * ((ts[k] + ts[k - 1]) / 2)) == side) return true;
            }
            return false;
        }

        // 1 inside, -1 outside, 0 on the border.
        static int Side(Vector2[] q, Vector2 p)
        {
            bool c = false;
            for (int i = 0, j = q.Length - 1; i < q.Length; j = i++)
            {
                Vector2 a = q[i], b = q[j];
                if (SegDist2(p, a, b) < E * E) return 0;
                if ((a.y > p.y) != (b.y > p.y) && p.x < (b.x - a.x) * (p.y - a.y) / (b.y - a.y) + a.x) c = !c;
            }
            return c ? 1 : -1;
        }

        static float SegDist2(Vector2 p, Vector2 a, Vector2 b)
        {
            Vector2 d = b - a;
            float t = Mathf.Clamp01(Vector2.Dot(p - a, d) / Mathf.Max(d.sqrMagnitude, 1e-12f));
            return (a + d * t - p).sqrMagnitude;
        }

        static float Cross(Vector2 a, Vector2 b) { return a.x * b.y - a.y * b.x; }

        // A polygon with its bounds (grown by E); side: 1 = keep out, -1 = keep in.
        class Shape
        {
            public Vector2[] p;
            public Vector2 lo, hi;
            public int side;

            public Shape(Vector2[] p, int side)
            {
                (this.p, this.side) = (p, side);
                lo = new Vector2(p.Min(v => v.x) - E, p.Min(v => v.y) - E);
                hi = new Vector2(p.Max(v => v.x) + E, p.Max(v => v.y) + E);
            }
        }

        // Moves each corner out (m > 0) or in (m < 0) along its mitre, whatever the winding.
        static Vector2[] Grow(Vector2[] p, float m)
        {
            int n = p.Length;
            float area = 0;
            for (int i = 0; i < n; i++) area += Cross(p[i], p[(i + 1) % n]);
            if (area < 0) m = -m;
            var r = new Vector2[n];
            for (int i = 0; i < n; i++)
            {
                Vector2 n1 = Normal(p[(i + n - 1) % n], p[i]), n2 = Normal(p[i], p[(i + 1) % n]), k = (n1 + n2).normalized;
                r[i] = p[i] + k * (m / Mathf.Max(Vector2.Dot(k, n1), 0.3f));
            }
            return r;
        }

        // Outward normal of edge a-b on a counterclockwise polygon.
        static Vector2 Normal(Vector2 a, Vector2 b) { return new Vector2(b.y - a.y, a.x - b.x).normalized; }
    }

    // Walks to a destination along PolyNav2D.current's path at maxSpeed.
    public class PolyNavAgent : MonoBehaviour
    {
        public float maxSpeed = 3.5f;
        public event Action OnDestinationReached;
        public event Action OnDestinationInvalid;

        Vector2[] path;
        int next;
        bool invalid;

        public void SetDestination(Vector2 goal)
        {
            PolyNav2D.current.FindPath(transform.position, goal, p =>
            {
                path = p;
                next = 1;
                // Raised from Update, so a handler that picks a new destination doesn't recurse.
                invalid = p == null;
            });
        }

        void Update()
        {
            if (invalid)
            {
                invalid = false;
                OnDestinationInvalid?.Invoke();
            }
            if (path == null) return;
            Vector3 pos = transform.position, d = (Vector3)path[next] - new Vector3(pos.x, pos.y);
            bool there = d.magnitude <= maxSpeed * Time.deltaTime;
            transform.position = there ? new Vector3(path[next].x, path[next].y, pos.z) : pos + d.normalized * maxSpeed * Time.deltaTime;
            if (there && ++next == path.Length)
            {
                path = null;
                OnDestinationReached?.Invoke();
            }
        }
    }
}
