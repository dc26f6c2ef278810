/// <summary>
/// The way a climber jumps off the object it holds.
/// </summary>
public enum JumpToDirection {
    Left,
    Right,
    Up,
    Down,
    Backward
}
