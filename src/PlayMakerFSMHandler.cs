/// <summary>
/// Binds a PlayMaker FSM to one event name so SendEvent can fire it; IsSame matches by FSM
/// reference and by exact, ordinal event name.
/// </summary>
public class PlayMakerFSMHandler
{
	public PlayMakerFSM FSM { get; private set; }

	public string EvtName { get; private set; }

	public PlayMakerFSMHandler(PlayMakerFSM fsm, string fsmEvtName)
	{
		FSM = fsm;
		EvtName = fsmEvtName;
	}

	public void SendEvent()
	{
		FSM.SendEvent(EvtName);
	}

	public bool IsSame(PlayMakerFSM otherFSM, string otherFsmEvtName)
	{
		return object.ReferenceEquals(FSM, otherFSM) && EvtName.Equals(otherFsmEvtName);
	}
}
