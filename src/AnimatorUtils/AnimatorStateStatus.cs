/*
 * State machine behaviour, looked up by its serialized name, that exposes an exit flag: entering a
 * state or sub-state machine it is attached to clears the flag, and leaving a sub-state machine
 * sets it.
 */
using UnityEngine;


namespace AnimatorUtils
{
    public class AnimatorStateStatus : StateMachineBehaviour,INamedAnimatorSMB
    {
        [SerializeField]
        private string smbName;

        //是否退出
        private bool isExit = false;
        public bool IsExit { get { return isExit; } }

        //名称
        public string SMBName { get { return smbName; } }

        override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            isExit = false;
        }

        override public void OnStateMachineEnter(Animator animator, int stateMachinePathHash)
        {
            isExit = false;
        }

        /// <summary>
        /// Only this callback sets the flag; leaving a single state, which would go through
        /// OnStateExit, leaves it unchanged.
        /// </summary>
        override public void OnStateMachineExit(Animator animator, int stateMachinePathHash)
        {
            isExit = true;
        }
    }
}
