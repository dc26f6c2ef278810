/*
 * A Behavior Designer conditional that looks up the graph node nearest the agent and the node
 * nearest the target. It succeeds when A*'s PathUtilities reports that a path between the two
 * nodes is possible.
 */
using UnityEngine;
using Pathfinding;

namespace BehaviorDesigner.Runtime.Tasks
{
    [TaskCategory("Movement/A* Pathfinding Project")]
    [TaskDescription("Returns if there is a walkable path from position A to position B.")]
    public class IsPathPossible : Conditional
    {
        public SharedVector3 targetPosition;

        public override void OnAwake()
        {
        }

        public override TaskStatus OnUpdate()
        {
            NNInfo nearestNode = AstarPath.active.GetNearest(transform.position);
            // Unlike GetValidTarget, this lookup has no area constraint, so the target node may
            // lie in an unreachable region.
            NNInfo destinationNode = AstarPath.active.GetNearest(targetPosition.Value);
        
            return PathUtilities.IsPathPossible(nearestNode.node, destinationNode.node) ? TaskStatus.Success : TaskStatus.Failure;
        }

        public override void OnReset()
        {
            targetPosition = null;
        }
    }
}
