/// <summary>
/// A core a SwitchPillar moves: told true while it is moving and false when the move ends.
/// </summary>
public interface ISwitchable
{
    void transmitSwitchable(bool running);
}
