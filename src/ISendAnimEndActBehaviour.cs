/// <summary>
/// Receives the anim-end reports of the SendAnimEndStateBehaviours linked to it.
/// </summary>
public interface ISendAnimEndActBehaviour
{
	void SendAnimEndEvent(int layer);
}
