/// <summary>
/// Aiming categories an attack may use; AutoHit is first and so the default.
/// </summary>
public enum AimingType
{
	AutoHit,
	Physical,
	Magical,
	Status,
	Neutral,
	NeutralStatus,
}
