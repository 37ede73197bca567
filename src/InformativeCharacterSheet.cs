/*
 * Draws a read-only character sheet and closes it on Enter or Escape, reporting Accept or Cancel
 * to the caller's delegate if one was given. It replaces the basic-information block with a
 * summary of name, codex status, rank, allegiance, level, HP, SP and Speed. It also drains the
 * input queue for page changes, help and a rename prompt. Renaming goes through a StringRequest
 * whose callback stores the nickname and redraws the current page.
 */
using UnityEngine;

// This class is a character sheet that performs no actions, it simply informs the user of other information.
// Child class of CharacterSheet.
public class InformativeCharacterSheet : CharacterSheet
{
	public InformativeCharacterSheet()
	{
	}

	/// <summary>
	/// Writes the summary column starting at x = 11, one row per value, counting down from the top
	/// row of the text area, after copying the character's appearance into the icon.
	/// </summary>
	protected override void DisplayBasicInformation ()
	{
		m_characterIcon.CopyAppearance(m_character.gameObject, false, false);
		m_characterIcon.Show();

		// Info on the left
		// Name and tags
		m_textArea.MoveCursor(new IVector2(11, m_textArea.size.y - 1));
		m_textArea.SetTextColor(TextArea.k_defaultTextColor);
		m_textArea.Write(GrammarUtility.Capitalize(m_character.fullName));
		
		// If the character isn't stored in the DemonCodex, write "New!"
		if (m_character.captureable != null && !DemonReference.IsInActiveCodex(m_character)) {
			m_textArea.SetTextColor(TextArea.k_defaultTextColor);
			m_textArea.Write(" (");
			m_textArea.SetTextColor(TextArea.k_highlightTextColor);
			m_textArea.Write("New!");
			m_textArea.SetTextColor(TextArea.k_defaultTextColor);
			m_textArea.Write(")");
		}

		// Write rank tag
		m_character.WriteRankTag(m_textArea, " ");
		
		// A rename hint appears only while the leader is the Player, the player's stable holds
		// this character and the player's health is above zero; ProcessInput checks the same rule
		// before opening the prompt.
		Entity leader = AiController.GetLeaderOf(m_character.aiController);
		if (leader is Summoner) {
			if (leader is Player && Demon.player.StableContains(m_character) && Demon.player.damageable.health > 0) {
				m_textArea.SetTextColor(TextArea.k_highlightTextColor);
				m_textArea.Write(" (Shift-n: Rename)");
			} else if (m_character.faction != Faction.Player) {
				m_textArea.SetTextColor(TextArea.k_defaultTextColor);
				m_textArea.Write(" (Serves ");
				m_textArea.SetTextColor(new Color32(192, 64, 64, 255));
				m_textArea.Write(leader.messageName);
				m_textArea.SetTextColor(TextArea.k_defaultTextColor);
				m_textArea.Write(")");
			}
		}

		// Enchantments
		if (m_character.enchantable != null) {
			// Only characters with an enchantable component refresh the status display.
			m_statusDisplay.UpdateDisplay();
		}

		// Info on the right
		// Level
		m_textArea.MoveCursor(new IVector2(11, m_textArea.size.y - 3));
		m_textArea.SetTextColor(TextArea.k_defaultTextColor);
		m_textArea.Write("Level : " + m_character.attributes.displayLevel + " (" + m_character.attributes.levelProgress + "%)");

		// HP
		m_textArea.MoveCursor(new IVector2(11, m_textArea.size.y - 4));
		m_textArea.Write("HP    : ");
		m_character.damageable.WriteHealthTotal(m_textArea, true, 0, 0, 0);

		// SP
		m_textArea.MoveCursor(new IVector2(11, m_textArea.size.y - 5));
		m_textArea.SetTextColor(TextArea.k_defaultTextColor);
		m_textArea.Write("SP    : ");

		// SP colour depends on how many of the costliest ability the stamina pays for: two or more
		// keeps the default colour, one gives yellow, less than one flashes red. Example: with a
		// maximum cost of 10, stamina 25 is default, 15 is yellow and 7 flashes.
		if (m_character.abilitySet.stamina >= m_character.abilitySet.maximumStaminaCost * 2) {
			m_textArea.SetTextColor(TextArea.k_defaultTextColor);
		} else if (m_character.abilitySet.stamina >= m_character.abilitySet.maximumStaminaCost) {
			m_textArea.SetTextColor(new Color32(255, 224, 0, 255));
		} else {
			m_textArea.SetTextColor(ColorUtility.AlternateColors(new Color32(224, 0, 0, 255), TextArea.k_defaultTextColor, 0.25f));
		}
		// PadLeft(3) right-aligns both numbers in three columns, so stamina 7 of 120 reads "  7 /
		// 120".
		m_textArea.Write(m_character.abilitySet.stamina.ToString().PadLeft(3));
		m_textArea.SetTextColor(TextArea.k_defaultTextColor);
		m_textArea.Write(" / " + m_character.abilitySet.maximumStamina.ToString().PadLeft(3));

		// Speed
		m_textArea.MoveCursor(new IVector2(11, m_textArea.size.y - 6));
		m_textArea.Write("Speed : ");
		m_character.attributes.WriteStatValue(m_textArea, DerivedStat.Speed);
	}

	protected override void UpdateInstructions ()
	{
		m_textArea.MoveCursor(new IVector2(0, m_textArea.size.y - 32));
		m_textArea.MoveCursor(new IVector2(0, m_textArea.size.y - 33));
		m_textArea.SetTextColor(TextArea.k_highlightTextColor);
		m_textArea.Write("Enter, Escape: Continue    <- ->: Change Page");
	}

	/// <summary>
	/// Each handled key returns at once, so any later events stay queued for the next call;
	/// unhandled events are consumed and dropped.
	/// </summary>
	protected override void ProcessInput()
	{
		for (Event e = InputManager.GetNextInputEvent(this); e != null; e = InputManager.GetNextInputEvent(this)) {
			// Keyboard
			if (e.isKey) {
				// Closing
				if (e.keyCode == KeyCode.Escape) {
					if (m_characterSheetResultDelegate != null) {
						m_characterSheetResultDelegate(CharacterSheetResponse.Cancel);
					}

					// The sheet's own GameObject is destroyed right after the delegate runs, so
					// nothing in this object may be used after the call.
					DestroyImmediate(gameObject);
					Resources.UnloadUnusedAssets();
					return;
				} else if (e.keyCode == KeyCode.N && e.shift) {
					if (AiController.GetLeaderOf(m_character.aiController) is Player && Demon.player.StableContains(m_character) && Demon.player.damageable.health > 0) {
						StringRequest request = ((GameObject) Instantiate(Resources.Load("Prefabs/UI/Components/StringRequest"))).GetComponent<StringRequest>();
						// ProcessNameEntryResult is called back with the entered text, and the
						// current nickname is given to the prompt.
						request.Initialize(ProcessNameEntryResult, "Enter a nickname.", 0, 12, true, true, m_character.nickname);
						return;
					}
				} else if (e.keyCode == KeyCode.Return) {
					if (m_characterSheetResultDelegate != null) {
						m_characterSheetResultDelegate(CharacterSheetResponse.Accept);
					}

					DestroyImmediate(gameObject);
					Resources.UnloadUnusedAssets();
					return;
				// Switching pages
				} else if (e.keyCode == KeyCode.LeftArrow || e.keyCode == KeyCode.Period || e.keyCode == KeyCode.Less) {
					// The left arrow, Period and Less keys all step back a page; the matching keys
					// below step forward.
					PreviousPage();
					return;
				} else if (e.keyCode == KeyCode.RightArrow || e.keyCode == KeyCode.Comma || e.keyCode == KeyCode.Greater) {
					NextPage();
					return;
				}
				// Opening help
				else if (e.keyCode == KeyCode.F1 || (e.keyCode == KeyCode.Slash && e.shift)) {
					DocumentViewer documentViewer = ((GameObject) Instantiate(Resources.Load("Prefabs/UI/Components/DocumentViewer"))).GetComponent<DocumentViewer>();
					documentViewer.Initialize("TableOfContents");
					return;
				}
			}
		}
	}

	/// <summary>
	/// A result of "^esc" leaves the nickname as it was. Any other result is stored, and the
	/// display is rebuilt and the current page redrawn so the new name shows.
	/// </summary>
	public void ProcessNameEntryResult(string result) {
		if (result != "^esc") {
			m_character.nickname = result;
			InitializeDisplay();
			DisplayPage(m_currentPage);
		}
	}
}
