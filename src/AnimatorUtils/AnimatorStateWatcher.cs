/*
 * Named state machine behaviour that relays Unity's enter, update and exit state callbacks to
 * delegates assigned from code, so a script can react to a state without subclassing. Each
 * delegate is optional, and an unset one is skipped.
 */
using UnityEngine;


using System;

namespace AnimatorUtils
{
    public class AnimatorStateWatcher : StateMachineBehaviour, INamedAnimatorSMB
    {
        public string watcherName;

        public Action DoOnStateEnter { set; get; }
        public Action DoOnStateExit { set; get; }
        public Action<float> DoOnStateUpdate { set; get; }

        public string SMBName { get { return watcherName; } }

        override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            if (DoOnStateEnter != null)
                DoOnStateEnter();
        }

        override public void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            // The value is the state's normalized time, whose integer part counts completed loops;
            // for example, 2.25 is a quarter into the third loop.
            if (DoOnStateUpdate != null)
                DoOnStateUpdate(stateInfo.normalizedTime);
        }

        override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            if (DoOnStateExit != null)
                DoOnStateExit();
        }
    }
}
