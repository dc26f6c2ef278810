/// <summary>
/// The dialog shown when the player picks up a collectible.
/// </summary>
public class PickUpDialogController : InGameDialogController
{
}
