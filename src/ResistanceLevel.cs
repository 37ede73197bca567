/// <summary>
/// Signed resistance scale from Weak at -1 through Normal at 0 to Immune at 2.
/// </summary>
public enum ResistanceLevel
{
	Weak = -1,
	Normal = 0,
	Resistant = 1,
	Immune = 2
}
