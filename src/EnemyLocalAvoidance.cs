/*
 * Keeps two RichAI agents from crowding onto the same waypoint. The trigger collider sits on a
 * child of the agent, and while another agent stays inside it, OnTriggerStay may raise this
 * agent's endReachedDistance so it counts as arrived early. Update restores the normal distance
 * once no trigger has refreshed validTime for 0.1 seconds.
 */
using UnityEngine;
using Pathfinding;

public class EnemyLocalAvoidance : MonoBehaviour {
    private RichAIAgent agent;
    private RichAIAgent otherAgent;
    private BehaviorDesigner.Runtime.Behavior behavior;
    private BehaviorDesigner.Runtime.SharedFloat sharedFltEndReachedDistance;
    private float endReachedDistance;
    private float validTime;
    public bool isAvoiding { get; private set; }

    private static string strEndReachedDistance = "FltEndReachedDistance";

    void Start () {
        agent = transform.parent.GetComponent <RichAIAgent>();
        behavior = transform.parent.GetComponent<BehaviorDesigner.Runtime.Behavior>();
        sharedFltEndReachedDistance = behavior.GetVariable(strEndReachedDistance) as BehaviorDesigner.Runtime.SharedFloat;
        // This is a fallback for when the behavior tree has no FltEndReachedDistance variable.
        endReachedDistance = agent.endReachedDistance;
    }

    void Update () {
		// OnTriggerStay keeps refreshing validTime while contact lasts, so the restore runs only
		// about 0.1 seconds after the last refresh.
		if(isAvoiding && Time.time - validTime > 0.1f) {
			if(sharedFltEndReachedDistance != null) {
                endReachedDistance = sharedFltEndReachedDistance.Value;
			}

			agent.endReachedDistance = endReachedDistance;
 
			isAvoiding = false;
		}
	}
 
    private void OnTriggerStay(Collider other) {
        // The other collider's parent is expected to carry a RichAIAgent, mirroring this object's
        // own layout.
        otherAgent = other.transform.parent.GetComponent<RichAIAgent>();

        // Avoidance applies only when the other agent has already reached its target and both are
        // heading to the same waypoint, within 0.01 units.
        if(otherAgent.TargetReached && Vector3.Distance(agent.NextWaypoint, otherAgent.NextWaypoint) < 0.01f){
            float currentDistance = agent.DistanceToNextWaypoint;
            if(currentDistance > otherAgent.DistanceToNextWaypoint) {
                // Only the farther agent yields. For example, at 2.0 units from the waypoint it
                // stops once within 2.3, which is effectively where it already is.
                agent.endReachedDistance = currentDistance + 0.3f;
				isAvoiding = true;
				validTime = Time.time;
            }
        }
    }
}
