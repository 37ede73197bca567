/// <summary>
/// Message colour categories numbered from 0; the trailing Count equals 8, the number of real
/// colours.
/// </summary>
public enum MessageColor
{
	Normal,
	Miss,
	Caution,
	Warning,
	Highlight,
	Good,
	VeryGood,
	Tutorial,
	Count
}
