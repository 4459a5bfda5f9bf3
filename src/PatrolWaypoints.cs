/*
 * Moves a PolyNav agent around a list of points. After a one-second delay it sends the first
 * point, and each reached or invalid destination event moves it on to the next point, wrapping
 * back to the start. The handlers are attached in OnEnable and removed in OnDisable.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using PolyNav;

[RequireComponent(typeof(PolyNavAgent))]
public class PatrolWaypoints : MonoBehaviour
{
    public List<Vector2> WPoints = new List<Vector2>();

    int currentIndex = -1;

    PolyNavAgent _agent;
    PolyNavAgent agent
    {
        get
        {
            if (_agent == null) return _agent = GetComponent<PolyNavAgent>();
            return _agent;
        }
    }
    void OnEnable()
    {
        agent.OnDestinationReached += MoveNext;
        agent.OnDestinationInvalid += MoveNext;
    }

    void OnDisable()
    {
        agent.OnDestinationReached -= MoveNext;
        agent.OnDestinationInvalid -= MoveNext;
    }

    IEnumerator Start()
    {
        yield return new WaitForSeconds(1);

        if (WPoints.Count > 0) MoveNext();
    }

    void MoveNext()
    {
        // Repeat wraps the index, so 3 points give 0, 1, 2, 0; starting at -1 makes the first call
        // pick 0.
        currentIndex = (int)Mathf.Repeat(currentIndex + 1, WPoints.Count);
        agent.SetDestination(WPoints[currentIndex]);
    }

    void OnDrawGizmosSelected()
    {
        for (int i = 0; i < WPoints.Count; i++)
        {
            Gizmos.DrawSphere(WPoints[i], 0.1f);
        }
    }
}
