// Stand-in for Vectrosity's DrawCurve demo script: one cubic curve whose anchor and control points are dragged.
using System.Collections.Generic;
using UnityEngine;
using Vectrosity;

public class DrawCurve : MonoBehaviour
{
    public static DrawCurve use;
    public static Camera cam;
    public Vector2[] curvePoints = new Vector2[4];
    public int segments = 50;
    public VectorLine line;

    static DrawCurve()
    {
        Engine.Resetting += () => { use = null; cam = null; };
    }

    void Awake()
    {
        use = this;
        cam = Camera.main;
        line = new VectorLine("Curve", new List<Vector2>(), 2f, LineType.Continuous, Joins.Weld);
        line.MakeCurve(curvePoints, segments);
        line.Draw();
    }

    public void UpdateLine(int objectNumber, Vector2 screenPos, GameObject go)
    {
        curvePoints[objectNumber] = cam.ScreenToWorldPoint(screenPos);
        line.MakeCurve(curvePoints, segments);
        line.Draw();
    }
}
