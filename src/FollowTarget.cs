/*
 * While a target is set, sends the target's current position to the PolyNav agent every frame as
 * its destination, so the agent keeps chasing a moving target.
 */
using UnityEngine;
using PolyNav;

[RequireComponent(typeof(PolyNavAgent))]
public class FollowTarget : MonoBehaviour
{
    public Transform target;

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
        if (target != null)
        {
            agent.SetDestination(target.position);
        }
    }

}
