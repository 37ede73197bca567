/// <summary>
/// Primary character stats; None is 0, and the five real stats run from Strength at 1 to Cunning at
/// 5.
/// </summary>
public enum PrimaryStat
{
	None,
	Strength,
	Magic,
	Vitality,
	Agility,
	Cunning
}
