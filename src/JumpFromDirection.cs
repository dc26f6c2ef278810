/// <summary>
/// The side of a climbable object that a climber arrives from.
/// </summary>
public enum JumpFromDirection {
    None,
    Forward,
    Left,
    Right,
    Up,
    Down
}
