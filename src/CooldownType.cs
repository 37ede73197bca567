/// <summary>
/// Cooldown kinds; the value of the trailing Count member equals the number of kinds declared
/// before it.
/// </summary>
public enum CooldownType
{
	Luck,
	Breath,
	Presence,
	Light,
	Dark,
	Endure,
	Cantrip,
	Factor,
	Charge,
	Soul,
	Summon,
	Dismiss,
	Network,
	Transmit,
	Lure,
	Bravado,
	Restore,
	Heat,
	Cold,
	Miracle,
	Voltage,
	Reserves,
	Wellspring,
	Revive,
	BScan,
	Alter,
	Count,
}
