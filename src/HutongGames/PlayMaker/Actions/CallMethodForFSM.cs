namespace HutongGames.PlayMaker.Actions
{
    /// <summary>
    /// Calls its behaviour's named method with its parameters and stores the result, as Call Method
    /// does; with a finish event it then stays running until code finishes it
    /// (CallMethodForFSMWatcher), then sends finishEvent.
    /// </summary>
    public class CallMethodForFSM : FsmStateAction, IFinishWithEvent
    {
        [ObjectType(typeof(UnityEngine.MonoBehaviour))]
        public FsmObject behaviour;
        public FsmString methodName;
        public FsmVar[] parameters = new FsmVar[0];
        [UIHint(UIHint.Variable)]
        public FsmVar storeResult;
        public FsmEvent finishEvent;

        public override void OnEnter()
        {
            object[] values = new object[parameters.Length];
            for (int i = 0; i < parameters.Length; i++)
            {
                values[i] = parameters[i].GetValue();
            }
            // The method is found by name among the behaviour's public methods.
            object result = behaviour.Value.GetType().GetMethod(methodName.Value).Invoke(behaviour.Value, values);
            if (storeResult != null && !storeResult.IsNone)
            {
                storeResult.SetValue(result);
            }
            // Without a finish event nothing waits for a watcher.
            if (finishEvent == null)
            {
                Finish();
            }
        }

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
