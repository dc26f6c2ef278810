/// <summary>
/// Where ClimbLadderState is in a ladder climb; ClimbEnd when not on a ladder.
/// </summary>
public enum ClimbLadderType
{
    ClimbEnd,
    PrepareForClimbingUp,
    PrepareForClimbingDown,
    PrePareForClimbingFromJump,
    PrePareForClimbing,
    ClimbUpMatching,
    ClimbDownMatching,
    FromJumpMatching,
    ClimbingMatching,
    Climbing,
}
