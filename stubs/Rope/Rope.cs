// Stand-in for the 2D rope plug-in's Rope: a chain of child segments, a Rigidbody2D each, kept at most
// segmentLength apart by a distance constraint.
using UnityEngine;

public class Rope : MonoBehaviour
{
    public int segmentCount = 10;
    public float segmentLength = 0.25f;
    Rigidbody2D[] parts;

    void Awake()
    {
        parts = new Rigidbody2D[segmentCount];
        for (int i = 0; i < segmentCount; i++)
        {
            Transform t = new GameObject("Segment" + i).transform;
            t.SetParent(transform, false);
            t.localPosition = new Vector3(0, -i * segmentLength, 0);
            parts[i] = t.gameObject.AddComponent<Rigidbody2D>();
        }
    }

    // Each segment is pulled back toward the one before it, losing its outward speed.
    void Update()
    {
        for (int i = 1; i < parts.Length; i++)
        {
            Vector2 d = parts[i].position - parts[i - 1].position;
            if (d.magnitude > segmentLength)
            {
                Vector2 n = d.normalized;
                parts[i].position = parts[i - 1].position + n * segmentLength;
                parts[i].velocity -= n * Mathf.Max(0, Vector2.Dot(parts[i].velocity, n));
            }
        }
    }
}
