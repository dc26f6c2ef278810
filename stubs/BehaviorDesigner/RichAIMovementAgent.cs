// Stand-in for Behavior Designer's Movement pack, A* RichAI side: a task base that sends the agent's RichAI to a point.
using UnityEngine;

namespace BehaviorDesigner.Runtime.Tasks.Movement.AstarPathfindingProject.RichAI
{
    public abstract class RichAIMovementAgent : Action
    {
        public SharedFloat speed = 10;
        protected global::Pathfinding.RichAI agent;
        Transform destination;

        public override void OnAwake() => agent = GetComponent<global::Pathfinding.RichAI>();
        public override void OnStart()
        {
            agent.maxSpeed = speed.Value;
            agent.enabled = true;
        }

        protected bool SetDestination(Vector3 target)
        {
            if (destination == null) destination = new GameObject(gameObject.name + " destination").transform;
            destination.position = target;
            agent.target = destination;
            agent.UpdatePath();
            return true;
        }

        protected bool HasArrived() => agent.TargetReached;

        public override void OnEnd() { if (agent != null) agent.target = null; }
        public override void OnReset() => speed = 10;
    }
}
