/// <summary>
/// A mechanism that shows a hint when the player comes near (GameUI.enter).
/// </summary>
public interface IInteractiveHint
{
    void showHint();
}
