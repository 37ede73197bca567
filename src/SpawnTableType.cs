/// <summary>
/// Whether a spawn table yields characters, which is 0, or items, which is 1.
/// </summary>
public enum SpawnTableType
{
	Character,
	Item
}
