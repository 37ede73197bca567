/// <summary>
/// Stats derived for a character: health, power, accuracy, defense, evasion and speed.
/// </summary>
public enum DerivedStat
{
	Health,
	PhysicalPower,
	PhysicalAccuracy,
	PhysicalDefense,
	PhysicalEvasion,
	MagicalPower,
	MagicalAccuracy,
	MagicalDefense,
	MagicalEvasion,
	StatusAccuracy,
	StatusEvasion,
	Speed,
	AreaEvasion,
}
