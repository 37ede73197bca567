/// <summary>
/// Pathing mode choices numbered from 0 in declaration order, so Medium is 3, placed after
/// PlayerTravel rather than next to Short.
/// </summary>
public enum PathingMode
{
	Travel,
	Short,
	PlayerTravel,
	Medium,
	DirectShort
}
