/// <summary>
/// Responses a character sheet can return: cancel, accept, previous or next.
/// </summary>
public enum CharacterSheetResponse
{
	Cancel,
	Accept,
	Previous,
	Next,
}
