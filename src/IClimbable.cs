/// <summary>
/// Marks an object a climber can grab.
/// </summary>
public interface IClimbable {
}
