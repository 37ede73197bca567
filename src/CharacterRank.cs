/// <summary>
/// Character ranks Normal, Minion and Hero; Normal is first and so the default.
/// </summary>
public enum CharacterRank
{
	Normal,
	Minion,
	Hero
}
