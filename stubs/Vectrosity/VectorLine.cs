// Stand-in for Vectrosity (Starscene Software): a line is a point list on its own object, with an optional
// EdgeCollider2D that follows the points; nothing is drawn.
using System.Collections.Generic;
using UnityEngine;

namespace Vectrosity
{
    public enum LineType { Continuous }

    public enum Joins { Fill, Weld }

    // On the line's object, as in Vectrosity: it holds the line.
    public class VectorObject2D : MonoBehaviour
    {
        public VectorLine vectorLine;
    }

    public class VectorLine
    {
        public List<Vector3> points3;
        public List<Vector2> points2;
        public Color color = Color.white;
        public Texture texture;
        public float textureScale = 1;
        public float textureOffset;
        GameObject go;
        EdgeCollider2D edge;

        public VectorLine(string name, List<Vector3> points, float width, LineType type = LineType.Continuous, Joins joins = Joins.Fill)
            : this(name, points, null, width) { }

        public VectorLine(string name, List<Vector3> points, Texture tex, float width, LineType type = LineType.Continuous, Joins joins = Joins.Fill)
        {
            points3 = points;
            texture = tex;
            go = new GameObject(name, typeof(RectTransform));
            go.AddComponent<VectorObject2D>().vectorLine = this;
        }

        public VectorLine(string name, List<Vector2> points, float width, LineType type = LineType.Continuous, Joins joins = Joins.Fill)
        {
            points2 = points;
            go = new GameObject(name, typeof(RectTransform));
            go.AddComponent<VectorObject2D>().vectorLine = this;
        }

        public RectTransform rectTransform
        {
            get { return (RectTransform)go.transform; }
        }

        public int layer
        {
            get { return go.layer; }
            set { go.layer = value; }
        }

        public bool collider
        {
            get { return edge != null; }
            set
            {
                if (value && edge == null)
                {
                    edge = go.AddComponent<EdgeCollider2D>();
                }
            }
        }

        // The line's object stays at the origin, so the points serve as the collider's local points.
        public void Draw()
        {
            if (edge != null)
            {
                edge.points = points2 != null ? points2.ToArray() : points3.ConvertAll(p => (Vector2)p).ToArray();
            }
        }

        public void Draw3D()
        {
            Draw();
        }

        // Cubic Bezier; curvePoints are anchor1, control1, anchor2, control2.
        public void MakeCurve(Vector2[] c, int segments)
        {
            if (points2 != null) points2.Clear(); else points3.Clear();
            for (int i = 0; i <= segments; i++)
            {
                float t = (float)i / segments, u = 1 - t;
                Vector2 p = u * u * u * c[0] + 3 * u * u * t * c[1] + 3 * u * t * t * c[3] + t * t * t * c[2];
                if (points2 != null) points2.Add(p); else points3.Add(p);
            }
        }

        public static void Destroy(ref VectorLine line)
        {
            if (line == null)
            {
                return;
            }
            Object.Destroy(line.go);
            line = null;
        }
    }
}
