/// <summary>
/// Resistance categories with None at 0 and Slash at 1; the trailing Count equals 17, one more than
/// Matter at 16.
/// </summary>
public enum ResistanceType
{
	None = 0,
	Slash = 1,
	Impact,
	Pierce,
	Fire,
	Ice,
	Electricity,
	Body,
	Mind,
	Light,
	Dark,
	Defense,
	Healing,
	Buff,
	Debuff,
	Data,
	Matter,
	Count
}
