/// <summary>
/// Indexes into the agent's AkEventGather for the bow's sounds: slots no literal call uses.
/// </summary>
public enum PlayerAudioEnum
{
    PlayerAudioEnum_ExtractArrow = 13,
    PlayerAudioEnum_ArrowPullOut = 15,
}
