/// <summary>
/// Target cursor display states: Normal is 0, Invalid is 1 and Hidden is 2.
/// </summary>
public enum TargetCursorMode
{
	Normal,
	Invalid,
	Hidden
}
