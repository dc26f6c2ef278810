/// <summary>
/// What a GameFlowAction works on: a save file, data in memory, or game logic.
/// </summary>
public enum GameFlowActionType
{
    File,
    RAM,
    Logic,
}
