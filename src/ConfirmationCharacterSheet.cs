using UnityEngine;

/// <summary>
/// A character sheet whose Enter and Escape keys report Accept or Cancel to the caller's delegate;
/// it can show a character that is not active in the scene by displaying a copy.
/// </summary>
public class ConfirmationCharacterSheet : CharacterSheet
{
	public ConfirmationCharacterSheet()
	{
	}

	public override void Initialize(Character character, CharacterSheet.CharacterSheetResult characterSheetResultDelegate)
	{
		// Override character sheet initializing as it is not initiated by parties
		InputManager.RegisterInputReceiver(this);

		if (character.gameObject.activeInHierarchy) {
			// If the character existing in the world, use it
			m_character = character;
		} else {
			// Otherwise, make a copy of the character for display. This will be destroyed when the sheet is closed.
			m_temporaryCharacter = (Character) Instantiate(character);
			m_character = m_temporaryCharacter;
		}

		m_characterSheetResultDelegate = characterSheetResultDelegate;

		InitializeDisplay();
		DisplayPage(CharacterSheetPage.Main);
	}

	protected override void UpdateInstructions ()
	{
		// The first move is overwritten at once by the second, so only the bottom line receives
		// the instructions.
		m_textArea.MoveCursor(new IVector2(0, m_textArea.size.y - 32));
		m_textArea.MoveCursor(new IVector2(0, m_textArea.size.y - 33));
		m_textArea.SetTextColor(TextArea.k_highlightTextColor);
		// The escape characters are written as glyphs for the left and right arrows in the text
		// area's font.
		m_textArea.Write("Enter: Confirm    " + '\u001B' + " " + '\u001A' + ": Change Page    Escape: Cancel");
	}
}
