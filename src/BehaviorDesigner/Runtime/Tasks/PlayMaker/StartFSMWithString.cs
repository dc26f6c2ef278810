/*
 * A StartFSM task that puts a string into PlayMaker's event data before the inherited start logic
 * runs.
 */
using BehaviorDesigner.Runtime.Tasks;
using HutongGames.PlayMaker;
using UnityEngine;

namespace BehaviorDesigner.Runtime.Tasks.PlayMaker
{
    [TaskDescription("Start executing a PlayMaker FSM. The task will stay in a running state until PlayMaker FSM has returned success or failure. The PlayMaker FSM must contain " +
                     "a Behavior Listener state with the specified event name to start executing and finish with a Resume From PlayMaker action.")]
    [TaskCategory("PlayMaker")]
    [TaskIcon("Assets/05 - Extensions/Behavior Designer/Third Party/PlayMaker/Editor/PlayMakerIcon.png")]
    [HelpURL("http://www.opsive.com/assets/BehaviorDesigner/documentation.php?id=67")]
    public class StartFSMWithString : StartFSM
    {
        [Tooltip("The name of the event to fire to start executing the FSM within PlayMaker")]
        public SharedString stringData = string.Empty;

        /// <summary>
        /// The string is written first, so it is already in the event data when base.OnStart runs.
        /// </summary>
        public override void OnStart()
        {
            HutongGames.PlayMaker.Fsm.EventData.StringData = stringData.Value;
            base.OnStart();
        }
    }
}
