/*
 * Draws one Vectrosity curve at start from exactly four inspector points, split into the given
 * number of segments.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Vectrosity;
using Random = System.Random;

public class SimpleCurve : MonoBehaviour {
	public int segments = 50;
	public Vector2[] curvePoints;
	
	void Start () {
		if (curvePoints.Length!=4)
		{
			Debug.Log("Curve points array must have 4 elements only");
			return;
		}
		// A curve of N segments needs N+1 points, so the capacity is segments plus one.
		var linePoints = new System.Collections.Generic.List<Vector2>( segments + 1 );
		var line1 = new VectorLine("Curve", linePoints, 2.0f, LineType.Continuous, Joins.Weld);		
		line1.MakeCurve( curvePoints, segments );
        line1.Draw();
	}
}
