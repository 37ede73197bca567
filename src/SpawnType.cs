/// <summary>
/// What a spawn entry refers to: a single entity, a spawn group or a spawn table.
/// </summary>
public enum SpawnType
{
	Entity,
	SpawnGroup,
	SpawnTable
}
