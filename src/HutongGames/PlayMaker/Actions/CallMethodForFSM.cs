namespace HutongGames.PlayMaker.Actions
{
    /// <summary>
    /// An action that stays running until code finishes it (CallMethodForFSMWatcher), then sends
    /// finishEvent.
    /// </summary>
    public class CallMethodForFSM : FsmStateAction, IFinishWithEvent
    {
        public FsmEvent finishEvent;

        public void FinishWithEvent()
        {
            if (finishEvent != null)
            {
                Fsm.Event(finishEvent);
            }
            Finish();
        }
    }
}
