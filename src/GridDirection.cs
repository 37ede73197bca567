/// <summary>
/// Eight compass directions plus None, numbered 1 to 9: the north row is 7 to 9, the south row is 1
/// to 3, and None is 5.
/// </summary>
public enum GridDirection
{
	Northwest = 7,
	North = 8,
	Northeast = 9,
	West = 4,
	None = 5,
	East = 6,
	Southwest = 1,
	South = 2,
	Southeast = 3
}
