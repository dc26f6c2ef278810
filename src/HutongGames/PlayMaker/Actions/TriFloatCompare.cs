/*
 * PlayMaker action that sends the equal event when all three floats hold the same value. The check
 * runs on entry and again every frame when everyFrame is set. When any value differs, nothing is
 * sent.
 */
using System;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory(ActionCategory.Math)]
    [Tooltip("Sends Events based on the comparison of 2 Floats.")]
    public class TriFloatCompare : FsmStateAction
    {
        [RequiredField]
        [Tooltip("The first float variable.")]
        public FsmFloat float1;

        [RequiredField]
        [Tooltip("The second float variable.")]
        public FsmFloat float2;

        [RequiredField]
        [Tooltip("The third float variable.")]
        public FsmFloat float3;

        [Tooltip("Event sent if Float 1 equals Float 2 (within Tolerance)")]
        public FsmEvent equal;

        [Tooltip(
            "Repeat every frame. Useful if the variables are changing and you're waiting for a particular result.")]
        public bool everyFrame;

        /// <summary>
        /// Restores defaults for the action: all three floats go to zero and no event is assigned.
        /// </summary>
        public override void Reset()
        {
            float1 = 0f;
            float2 = 0f;
            float3 =0f;

            equal = null;
            everyFrame = false;
        }

        public override void OnEnter()
        {
            DoCompare();

            if (!everyFrame)
            {
                Finish();
            }
        }

        public override void OnUpdate()
        {
            DoCompare();
        }

        private void DoCompare()
        {
            // Both values are checked against float3, so all three must match. The comparison is
            // exact, with no tolerance: 0.1f + 0.2f against 0.3f can fail, and NaN never matches.
            if (float1.Value == float3.Value && float2.Value == float3.Value)
            {
                // Fsm.Event leaves it to the state machine to act on the event. The return adds
                // nothing further.
                Fsm.Event(equal);
                return;
            }
        }

        /// <summary>
        /// Reports an editor error when equal is unset, because the action would then have no
        /// effect.
        /// </summary>
        public override string ErrorCheck()
        {
            if (FsmEvent.IsNullOrEmpty(equal))
                return "Action sends no events!";

            return string.Empty;
        }
    }
}
