/// <summary>
/// Visibility levels ordered from OutOfSight at 0 through Remembered at 1 to InSight at 2.
/// </summary>
public enum VisibilityLevel
{
	OutOfSight,
	Remembered,
	InSight
}
