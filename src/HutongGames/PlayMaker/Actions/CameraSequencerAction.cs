/*
 * PlayMaker state action that calls activate or deactivate on a chosen CameraSequencer when its
 * state is entered, and with resetOnExit makes the opposite call when the state is left.
 */
using System;
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory(ActionCategory.ActivateInactivate)]
    [Tooltip("Activates/deactivates a Game Object. Use this to hide/show areas, or enable/disable many Behaviours at once.")]
    public class CameraSequencerAction : FsmStateAction
    {
        [RequiredField]
        [Tooltip("The CameraSequencer to activate/deactivate.")]
        public CameraSequencer camSeq;

        [RequiredField]
        [Tooltip("Check to activate, uncheck to deactivate CameraSequencer.")]
        public FsmBool activate;
        
        [Tooltip("Reset the CameraSequencer when exiting this state. Useful if you want an object to be active only while this state is active.")]
        public bool resetOnExit;

        public override void Reset()
        {
            // Inspector defaults: activate on entry, no reset on exit.
            activate = true;
            resetOnExit = false;
        }
        
        public override void OnEnter()
        {
            DoActivateCameraSequencer();
            
            // Finish is called right away, so the state does not wait on this action; the
            // sequencer's splines and delays run on by themselves.
            Finish();
        }
        
        public override void OnUpdate()
        {
        }
        
        public override void OnExit()
        {
            if (resetOnExit)
            {
                // reset opposite of active state
                if (!activate.Value)
                    camSeq.activate();
                else
                    camSeq.deactivate();
            }
        }
        
        void DoActivateCameraSequencer()
        {
            if (activate.Value)
                camSeq.activate();
            else
                camSeq.deactivate();
        }
    }
}
