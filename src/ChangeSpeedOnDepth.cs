/*
 * Sets the PolyNav agent's top speed every frame from the object's world y. The y value is mapped
 * to 0..1 between minY and maxY, shaped by the curve, and used to blend from minYSpeed to
 * maxYSpeed.
 */
using UnityEngine;
using PolyNav;

public class ChangeSpeedOnDepth : MonoBehaviour
{
    public float maxY = 5f;
    public float minY = 0f;
    public float maxYSpeed = 1f;
    public float minYSpeed = 5f;
    public AnimationCurve interpolation = AnimationCurve.Linear(0, 0, 1, 1);

    PolyNavAgent _agent;
    PolyNavAgent agent
    {
        get
        {
            if (_agent == null) return _agent = GetComponent<PolyNavAgent>();
            return _agent;
        }
    }

    void Update()
    {
        float v = Mathf.InverseLerp(minY, maxY, transform.position.y);
        // With the defaults, y 2.5 maps to 0.5 and gives a speed of 3; InverseLerp clamps, so a y
        // outside the band keeps the end speed.
        agent.maxSpeed = Mathf.Lerp(minYSpeed, maxYSpeed, interpolation.Evaluate(v));
    }

    void OnDrawGizmosSelected()
    {
        Gizmos.DrawLine(new Vector3(-100, maxY, 0), new Vector3(100, maxY, 0));
        Gizmos.DrawLine(new Vector3(-100, minY, 0), new Vector3(100, minY, 0));
    }
}
