/// <summary>
/// A combatant's role, offense or defense; Offense is the default value.
/// </summary>
public enum CombatantRole
{
	Offense,
	Defense,
}
