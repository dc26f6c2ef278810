using UnityEngine;
using Pathfinding;

namespace BehaviorDesigner.Runtime.Tasks
{
    [TaskCategory("Movement/A* Pathfinding Project")]
    [TaskDescription("Returns nearest point on the area where the transform is currently in.")]
    public class GetValidTarget : Action
    {
        [RequiredField]
        public SharedVector3 targetPosition;
        [RequiredField]
        public SharedVector3 storeValue;
        public SharedBool ignoreHeight = true;

        public override void OnAwake()
        {
        }

        public override TaskStatus OnUpdate()
        {
            NNInfo nearestNode = AstarPath.active.GetNearest(transform.position);
            if (nearestNode.node == null)
            {
                return TaskStatus.Failure;
            }

            NNConstraint constraint = NNConstraint.Default;
            constraint.constrainArea = true;
            // Restricting the search to the agent's own area means the stored point is one the
            // agent can reach.
            constraint.area = (int)nearestNode.node.Area;

            NNInfo destinationNode = AstarPath.active.GetNearest(targetPosition.Value, constraint);
            if (destinationNode.node != null)
            {
                // The cast assumes mesh-based nodes, as on navmesh or recast graphs. Any other
                // node type would throw InvalidCastException here.
                storeValue.Value = ((MeshNode)destinationNode.node).ClosestPointOnNode(targetPosition.Value);
                // Only x and z come from the graph. For example, target (5,3,5) and graph point
                // (4.8,0.2,5) give a stored value of (4.8,3,5).
                if (ignoreHeight.Value) storeValue.Value = new Vector3(storeValue.Value.x, targetPosition.Value.y, storeValue.Value.z);
                return TaskStatus.Success;
            }

            return TaskStatus.Failure;
        }

        public override void OnReset()
        {
            targetPosition = null;
            storeValue = Vector3.zero;
            ignoreHeight = true;
        }
    }
}
