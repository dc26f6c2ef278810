/// <summary>
/// An FSM action that finishes by sending its own finish event (PlayMakerExtension.FinishWithEvent).
/// </summary>
public interface IFinishWithEvent
{
	void FinishWithEvent();
}
