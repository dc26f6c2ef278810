/// <summary>
/// What kind of climbable building a ClimbableBuilding is.
/// </summary>
public enum ClimbableBuildingType {
	Pipe
}
