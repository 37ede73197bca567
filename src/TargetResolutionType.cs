/// <summary>
/// Ways a targeting attempt can fail to land: Miss is 0 and Dodge is 1.
/// </summary>
public enum TargetResolutionType
{
	Miss,
	Dodge
}
