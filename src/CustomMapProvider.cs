/*
 * When enabled, including in the editor, builds a PolyNav map by hand and hands it to the current
 * PolyNav2D. The map is a 20-by-20 square outline centred on the origin with a 10-by-10 square
 * hole.
 */
using UnityEngine;
using PolyNav;
using static PolyNav.PolyNav2D;
using System.Collections.Generic;

// Uses pure PolyNav poly map with no Unity-specific functionality, no trigger colliders, etc.
[ExecuteInEditMode]
public class CustomMapProvider : MonoBehaviour
{
    void OnEnable()
    {
        Vector2[] outline = new Vector2[] { new Vector2(-10, -10), new Vector2(+10, -10), new Vector2(+10, +10), new Vector2(-10, +10) };
        Polygon _outline = new Polygon(outline);

        List<Polygon> _holes = new List<Polygon>();
        // The hole's vertices run in the opposite winding to the outline's.
        Vector2[] hole = new Vector2[] { new Vector2(-5, -5), new Vector2(-5, +5), new Vector2(+5, +5), new Vector2(+5, -5) };
        Polygon _hole = new Polygon(hole);
        _holes.Add(_hole);

        PolyMap m = new PolyMap(_outline, _holes.ToArray());

        PolyNav2D.current.SetCustomMap(m);
    }
}
