/// <summary>
/// What kind of climbable object a ClimbableObject is.
/// </summary>
public enum ClimbableObjectType {
    Edge,
    Ladder,
    Cirrus,
    Rattan
}
