/// <summary>
/// Damage categories, Healing among them; Physical is first and so the default.
/// </summary>
public enum DamageType
{
	Physical,
	Magical,
	Healing,
	Neutral,
}
