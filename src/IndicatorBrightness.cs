/// <summary>
/// Two indicator brightness settings: Normal is 0 and Dim is 1.
/// </summary>
public enum IndicatorBrightness
{
	Normal,
	Dim
}
