/*
 * A PlayMaker action that does the same area-limited nearest-point search as the Behavior Designer
 * GetValidTarget, for an FSM owner or a chosen GameObject. It runs once on entry and finishes, or
 * repeats every frame when everyFrame is set. There is no height adjustment, and on any failure
 * storeValue is left as it was rather than signalling failure.
 */
using UnityEngine;
using Pathfinding;
using HutongGames.PlayMaker;

namespace HutongGames.PlayMaker.Pathfinding
{
    [ActionCategory("A* Pathfinding Project")]
    [Tooltip("Returns nearest point on the area where the transform is currently in.")]
    public class GetValidTarget : FsmStateAction
    {
        [RequiredField]
        public FsmOwnerDefault gameObject;
        public FsmVector3 targetPosition;
        public FsmVector3 storeValue;
        public bool everyFrame;

        public override void Reset()
        {
            this.gameObject = null;
            this.targetPosition = null;
            this.storeValue = null;
            this.everyFrame = false;
        }

        public override void OnEnter()
        {
            DoGetValidTarget();
            if (!this.everyFrame)
            {
                // Without Finish the state would keep running this action. With everyFrame set,
                // OnUpdate keeps the value current instead.
                Finish();
            }
        }

        public override void OnUpdate()
        {
            DoGetValidTarget();
        }

        private void DoGetValidTarget()
        {
            GameObject go = base.Fsm.GetOwnerDefaultTarget(this.gameObject);
            if (go == null)
            {
                return;
            }

            NNInfo nearestNode = AstarPath.active.GetNearest(go.transform.position);
            if (nearestNode.node == null)
            {
                return;
            }

            NNConstraint constraint = NNConstraint.Default;
            constraint.constrainArea = true;
            // Constraining to the area of the owner's node keeps the stored point within the
            // region the owner stands in.
            constraint.area = (int)nearestNode.node.Area;

            NNInfo destinationNode = AstarPath.active.GetNearest(targetPosition.Value, constraint);
            // The cast assumes mesh-based nodes; other node types would throw here.
            if(destinationNode.node != null) storeValue.Value = ((MeshNode)destinationNode.node).ClosestPointOnNode(targetPosition.Value);
        }
    }
}
