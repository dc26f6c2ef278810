/*
 * A PlayMaker action that chooses a behavior tree on the owner-default GameObject, disables it
 * using the pause flag, and then finishes at once.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Action
{
    [ActionCategory("Behavior Designer")]
    [Tooltip("Stops the specified behavior tree.")]
    public class StopBehaviorTree : FsmStateAction
    {
        [Tooltip("The GameObject that contains the behavior tree component")]
        public FsmOwnerDefault gameObject;
        [Tooltip("The group of the behavior tree")]
        public FsmInt group = 0;
        [Tooltip("Should the behavior tree be paused?")]
        public FsmBool pause = false;

        private BehaviorDesigner.Runtime.BehaviorTree behaviorTree;

        public override void Reset()
        {
            gameObject = null;
            group = 0;
            pause = false;
        }

        /// <summary>
        /// Picks the first tree component by default. When there are several, it takes the first
        /// one whose Group equals group and falls back to index 0 if none match. For example, with
        /// groups 0, 2, 2 and group = 2, the tree at index 1 is chosen.
        /// </summary>
        public override void OnEnter()
        {
            var behaviorTrees = Fsm.GetOwnerDefaultTarget(gameObject).GetComponents<BehaviorDesigner.Runtime.BehaviorTree>();
            if (behaviorTrees != null && behaviorTrees.Length > 0) {
                behaviorTree = behaviorTrees[0];
                // If there is more than one behavior tree then there is potential that this should control something other than zero.
                if (behaviorTrees.Length > 1) {
                    for (int i = 0; i < behaviorTrees.Length; ++i) {
                        if (behaviorTrees[i].Group == group.Value) {
                            behaviorTree = behaviorTrees[i];
                            break;
                        }
                    }
                }
            }

            behaviorTree.DisableBehavior(pause.Value);
            // Finishes within OnEnter, so the state does not wait on the tree after disabling it.
            Finish();
        }
    }
}
