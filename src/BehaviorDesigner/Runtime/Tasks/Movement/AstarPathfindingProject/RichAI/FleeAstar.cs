/*
 * Makes a RichAI agent flee a target GameObject using A* FleePath requests. Each update may queue
 * a new flee path. When A* finishes it, OnPathComplete takes the path's last point as the
 * destination and passes it to the base agent through SetDestination. The task reports Success
 * only after a path has been applied and the base class reports arrival; until then it keeps
 * running.
 */
using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using AI = Pathfinding;

namespace BehaviorDesigner.Runtime.Tasks.Movement.AstarPathfindingProject.RichAI
{
    [TaskCategory("Movement/A* Pathfinding Project/RichAI")]
    [TaskDescription("Flee the target specified using the A* FleePath.")]
    [TaskIcon("Assets/Behavior Designer Movement/Editor/Icons/{SkinColor}FleeIcon.png")]
    public class FleeAstar : RichAIMovementAgent
    {
        [Tooltip("The GameObject that the agent is fleeing from")]
        public SharedGameObject target;
        [Tooltip("The interval for A* to update path")]
        public float updateInterval;
        [Tooltip("The agent has fleed when the magnitude is greater than this value")]
        public SharedFloat fleedDistance = 20;

        /// <summary>
        /// Starting at infinity makes the first OnUpdate pass the interval check, so a path is
        /// requested at once.
        /// </summary>
        private float timeSinceLastUpdate = Mathf.Infinity;
        private Vector3 calculatedDestination;
        private bool hasStarted = false;
        private Vector3 lastTargetPosition;

        public override void OnStart()
        {
            timeSinceLastUpdate = Mathf.Infinity;
            calculatedDestination = Vector3.zero;
            lastTargetPosition = Vector3.zero;
            // This is reset so that HasArrived from an earlier run cannot end this run before a
            // new path arrives.
            hasStarted = false;

            base.OnStart();
        }

        public override TaskStatus OnUpdate()
        {
            // All three checks must hold to request a new path: the interval has elapsed, the
            // agent is still closer than fleedDistance, and the target has moved more than 0.5
            // units since the last request.
            if (timeSinceLastUpdate > updateInterval &&
                 Vector3.Distance(transform.position, target.Value.transform.position) < fleedDistance.Value &&
                 Vector3.Distance(target.Value.transform.position, lastTargetPosition) > 0.5f)
            {
                // The update interval has elapsed so request a new path
                var path = AI.FleePath.Construct(transform.position,
                    target.Value.transform.position, (int)fleedDistance.Value * 1000, OnPathComplete);
                path.aimStrength = 1.0f;
                path.spread = 0;

                AstarPath.StartPath(path);

                timeSinceLastUpdate = 0;
                // Recording the position here is what makes the 0.5-unit movement check compare
                // against the last request.
                lastTargetPosition = target.Value.transform.position;
            }
            timeSinceLastUpdate += Time.deltaTime;

            if (hasStarted && HasArrived())
            {
                return TaskStatus.Success;
            }

            return TaskStatus.Running;
        }

        private Vector3 Target()
        {
            hasStarted = true;
            if (calculatedDestination == Vector3.zero)
            {
                return transform.position + (transform.position - target.Value.transform.position).normalized * 5;
            }
            return calculatedDestination;
        }

        public override void OnReset()
        {
            base.OnReset();

            fleedDistance = 20;
            target = null;
        }

        public void OnPathComplete(AI.Path p)
        {
            // A failed path leaves the previous destination and hasStarted unchanged.
            if (p.error == true)
                return;

            hasStarted = true;
            // The final point of vectorPath is the far end of the flee route, and it becomes the
            // new destination.
            calculatedDestination = p.vectorPath[p.vectorPath.Count - 1];
            SetDestination(calculatedDestination);
        }
    }
}
