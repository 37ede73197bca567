/// <summary>
/// Factions; NonCombatant is the default, and the trailing Count equals three.
/// </summary>
public enum Faction
{
	NonCombatant,
	Player,
	Enemy,
	Count,
}
