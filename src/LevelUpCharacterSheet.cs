/*
 * Lets the player spend a character's bonus points on the five primary stats and previews the
 * result before committing. Each a to e press applies a +1 or -1 change to the stat at once and
 * tracks it per stat, while the character's bonus-point count stays untouched until Enter. Enter
 * recomputes vitals, stores the remaining points, reports Accept and logs each increase. Escape
 * subtracts every tracked change, logs the unchanged balance and closes. Stat rows, the tooltip
 * overrides and the instructions line read the per-stat counts to show "+n" markers,
 * before-and-after tooltips and the points left.
 */
using UnityEngine;
using System.Collections.Generic;

// This class is a character sheet for spending bonus points on primary stats.
// Child class of CharacterSheet.
public class LevelUpCharacterSheet : CharacterSheet
{
	/// <summary>
	/// Points still unassigned in this session. It is written back to the character only on Enter.
	/// </summary>
	protected int m_bonusPointsLeft;
	/// <summary>
	/// Points assigned per stat in this session. Display and messages read slots 1 to 5 as
	/// Strength, Magic, Vitality, Agility and Cunning, while ProcessInput indexes by (int) stat, so
	/// the two must agree.
	/// </summary>
	protected List<int> m_bonusPointsSpent = new List<int>();

	public LevelUpCharacterSheet()
	{
	}

	// Display stats values with an extra column next to them for bonus points
	protected override void DisplayStats ()
	{
		// Mouse inputs
		m_strengthReceiver.Enable();
		m_magicReceiver.Enable();
		m_vitalityReceiver.Enable();
		m_agilityReceiver.Enable();
		m_cunningReceiver.Enable();

		// Strength
		m_textArea.MoveCursor(new IVector2(1, m_textArea.size.y - 9));
		m_textArea.SetTextColor(TextArea.k_defaultTextColor);
		// Each row shows the stat's base value right-aligned in three columns, followed by a green
		// "+n" for points assigned this session.
		m_textArea.Write("a) Strength : " + m_character.attributes.GetPrimaryStatBase(PrimaryStat.Strength).ToString().PadLeft(3));
		if (m_bonusPointsSpent[1] > 0) {
			m_textArea.SetTextColor(new Color32(32, 255, 32, 255));
			m_textArea.Write(" +" + m_bonusPointsSpent[1] + " ");
		} else {
			// Four spaces are as wide as a one-digit marker such as " +3 ", so they clear a marker
			// left from an earlier draw when the count falls back to zero.
			m_textArea.Write("    ");
		}

		// Magic
		m_textArea.MoveCursor(new IVector2(1, m_textArea.size.y - 11));
		m_textArea.SetTextColor(TextArea.k_defaultTextColor);
		m_textArea.Write("b) Magic    : " + m_character.attributes.GetPrimaryStatBase(PrimaryStat.Magic).ToString().PadLeft(3));
		if (m_bonusPointsSpent[2] > 0) {
			m_textArea.SetTextColor(new Color32(32, 255, 32, 255));
			m_textArea.Write(" +" + m_bonusPointsSpent[2] + " ");
		} else {
			m_textArea.Write("    ");
		}

		// Vitality
		m_textArea.MoveCursor(new IVector2(1, m_textArea.size.y - 13));
		m_textArea.SetTextColor(TextArea.k_defaultTextColor);
		m_textArea.Write("c) Vitality : " + m_character.attributes.GetPrimaryStatBase(PrimaryStat.Vitality).ToString().PadLeft(3));
		if (m_bonusPointsSpent[3] > 0) {
			m_textArea.SetTextColor(new Color32(32, 255, 32, 255));
			m_textArea.Write(" +" + m_bonusPointsSpent[3] + " ");
		} else {
			m_textArea.Write("    ");
		}

		// Agility
		m_textArea.MoveCursor(new IVector2(1, m_textArea.size.y - 15));
		m_textArea.SetTextColor(TextArea.k_defaultTextColor);
		m_textArea.Write("d) Agility  : " + m_character.attributes.GetPrimaryStatBase(PrimaryStat.Agility).ToString().PadLeft(3));
		if (m_bonusPointsSpent[4] > 0) {
			m_textArea.SetTextColor(new Color32(32, 255, 32, 255));
			m_textArea.Write(" +" + m_bonusPointsSpent[4] + " ");
		} else {
			m_textArea.Write("    ");
		}

		// Cunning
		m_textArea.MoveCursor(new IVector2(1, m_textArea.size.y - 17));
		m_textArea.SetTextColor(TextArea.k_defaultTextColor);
		m_textArea.Write("e) Cunning  : " + m_character.attributes.GetPrimaryStatBase(PrimaryStat.Cunning).ToString().PadLeft(3));
		if (m_bonusPointsSpent[5] > 0) {
			m_textArea.SetTextColor(new Color32(32, 255, 32, 255));
			m_textArea.Write(" +" + m_bonusPointsSpent[5] + " ");
		} else {
			m_textArea.Write("    ");
		}
	}

	public override void Initialize(Character character, CharacterSheet.CharacterSheetResult characterSheetResultDelegate)
	{
		// A fresh six-slot list of zeros is made on every Initialize, so counts never carry over
		// between sessions.
		m_bonusPointsSpent = new List<int>(new int[6]);
		if (character.attributes != null) {
			// Without attributes the balance keeps its previous value, zero on a new sheet.
			m_bonusPointsLeft = character.attributes.bonusPoints;
		}

		// Override character sheet initializing as it is not initiated by parties
		InputManager.RegisterInputReceiver(this);
		m_character = character;

		m_characterSheetResultDelegate = characterSheetResultDelegate;

		InitializeDisplay();
		DisplayPage(CharacterSheetPage.Main);
	}

	/// <summary>
	/// Enter and Escape both destroy the sheet after their bookkeeping. Page-change keys are not
	/// handled on this sheet.
	/// </summary>
	protected override void ProcessInput()
	{
		for (Event e = InputManager.GetNextInputEvent(this); e != null; e = InputManager.GetNextInputEvent(this)) {
			// Keyboard
			if (e.isKey) {
				// Closing
				if (e.keyCode == KeyCode.Return) {
					// Done. Update vitals and bonus points.
					m_character.damageable.UpdateFromAttributes();
					// Equal counts mean nothing is still assigned. Assigning a point and then
					// unassigning it also lands here.
					if (m_character.attributes.bonusPoints == m_bonusPointsLeft) {
						MessageLog.AddMessage("You did not spend any bonus points.", MessageColor.Normal);
					} else {
						// Example: starting with 3 points and assigning 2 leaves 1, so the
						// character's bonus points become 1.
						m_character.attributes.bonusPoints = m_bonusPointsLeft;
					}

					if (m_characterSheetResultDelegate != null) {
						m_characterSheetResultDelegate(CharacterSheetResponse.Accept);
					}

					if (m_bonusPointsSpent[1] > 0) {
						MessageLog.AddMessage("Your Strength increases by " + m_bonusPointsSpent[1] + "!", MessageColor.Good);
					}
					if (m_bonusPointsSpent[2] > 0) {
						MessageLog.AddMessage("Your Magic increases by " + m_bonusPointsSpent[2] + "!", MessageColor.Good);
					}
					if (m_bonusPointsSpent[3] > 0) {
						MessageLog.AddMessage("Your Vitality increases by " + m_bonusPointsSpent[3] + "!", MessageColor.Good);
					}
					if (m_bonusPointsSpent[4] > 0) {
						MessageLog.AddMessage("Your Agility increases by " + m_bonusPointsSpent[4] + "!", MessageColor.Good);
					}
					if (m_bonusPointsSpent[5] > 0) {
						MessageLog.AddMessage("Your Cunning increases by " + m_bonusPointsSpent[5] + "!", MessageColor.Good);
					}
					// The closing message reads the local balance, which now matches the stored
					// one.
					if (m_bonusPointsLeft > 0) {
						MessageLog.AddMessage("You still have " + m_bonusPointsLeft + " bonus points remaining.", MessageColor.Caution);
					} else {
						MessageLog.AddMessage("You have no bonus points remaining.", MessageColor.VeryGood);
					}

					DestroyImmediate(gameObject);
					Resources.UnloadUnusedAssets();
					return;
				} else if (e.keyCode == KeyCode.Escape) {
					// Cancelled. Revert.
					m_character.attributes.AdjustPrimaryStat(PrimaryStat.Strength, -1 * m_bonusPointsSpent[1]);
					m_character.attributes.AdjustPrimaryStat(PrimaryStat.Magic, -1 * m_bonusPointsSpent[2]);
					m_character.attributes.AdjustPrimaryStat(PrimaryStat.Vitality, -1 * m_bonusPointsSpent[3]);
					m_character.attributes.AdjustPrimaryStat(PrimaryStat.Agility, -1 * m_bonusPointsSpent[4]);
					m_character.attributes.AdjustPrimaryStat(PrimaryStat.Cunning, -1 * m_bonusPointsSpent[5]);
					// Stats have already been reverted, and the character's bonus points were
					// never changed, so reloading them restores the starting balance.
					m_bonusPointsLeft = m_character.attributes.bonusPoints;

					MessageLog.AddMessage("Alright then.", MessageColor.Normal);
					if (m_bonusPointsLeft > 0) {
						MessageLog.AddMessage("You still have " + m_bonusPointsLeft + " bonus points remaining.", MessageColor.Caution);
					} else {
						MessageLog.AddMessage("You have no bonus points remaining.", MessageColor.VeryGood);
					}

					DestroyImmediate(gameObject);
					Resources.UnloadUnusedAssets();
					return;
				}
				// Increase/decrease stats
				else if (e.keyCode >= KeyCode.A && e.keyCode <= KeyCode.E) {
					PrimaryStat stat = PrimaryStat.None;
					int value = 1;

					// Shift turns the key into an unassign of one point.
					if (e.shift) {
						value = -1;
					}

					switch (e.keyCode) {
						case KeyCode.A:
							stat = PrimaryStat.Strength;
							break;
						case KeyCode.B:
							stat = PrimaryStat.Magic;
							break;
						case KeyCode.C:
							stat = PrimaryStat.Vitality;
							break;
						case KeyCode.D:
							stat = PrimaryStat.Agility;
							break;
						case KeyCode.E:
							stat = PrimaryStat.Cunning;
							break;
					}

					// Assigning
					if (value == 1 && m_bonusPointsLeft <= 0) {
						// Assigning needs a point in hand.
						return;
					}
					// Unassigning
					if (value == -1 && m_bonusPointsSpent[(int) stat] <= 0) {
						// Unassigning stops at zero for that stat, so a stat never drops below its
						// value when the sheet opened.
						return;
					}

					// Assign/unassign stat
					m_bonusPointsLeft -= value;
					// Example: with 2 points left, pressing b leaves 1, sets the Magic count to 1
					// and raises Magic by 1; Shift-B undoes all three.
					m_bonusPointsSpent[(int) stat] += value;

					switch (stat) {
					case PrimaryStat.Strength:
						m_character.attributes.AdjustPrimaryStat(PrimaryStat.Strength, value);
						break;
					case PrimaryStat.Magic:
						m_character.attributes.AdjustPrimaryStat(PrimaryStat.Magic, value);
						break;
					case PrimaryStat.Vitality:
						m_character.attributes.AdjustPrimaryStat(PrimaryStat.Vitality, value);
						break;
					case PrimaryStat.Agility:
						m_character.attributes.AdjustPrimaryStat(PrimaryStat.Agility, value);
						break;
					case PrimaryStat.Cunning:
						m_character.attributes.AdjustPrimaryStat(PrimaryStat.Cunning, value);
						break;
					}
					// The stat change is applied to the character at once, and the Main page is
					// redrawn along with the balance line.
					DisplayPage(CharacterSheetPage.Main);
					UpdateInstructions();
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

	protected override void UpdateInstructions ()
	{
		m_textArea.MoveCursor(new IVector2(0, m_textArea.size.y - 32));
		m_textArea.SetTextColor(TextArea.k_highlightTextColor);
		m_textArea.Write("Bonus Points Left: ");
		if (m_bonusPointsLeft > 0) {
			m_textArea.SetTextColor(new Color32(32, 255, 32, 255));
		} else {
			m_textArea.SetTextColor(new Color32(255, 255, 255, 255));
		}
		// Trailing spaces clear the digits of a longer number drawn before, such as the second
		// digit when 10 falls to 9.
		m_textArea.Write("" + m_bonusPointsLeft + "   ");

		m_textArea.MoveCursor(new IVector2(0, m_textArea.size.y - 33));
		m_textArea.SetTextColor(TextArea.k_highlightTextColor);

		if (m_bonusPointsLeft > 0) {
			m_textArea.Write("Enter: Done    a-e: Assign point    A-E: Unassign point");
		} else {
			// Padding keeps the unassign hint in the same column once the assign hint is dropped.
			m_textArea.Write("Enter: Done                         A-E: Unassign point");
		}
	}

	public override void OnAgilityReceiverMouseOver (MouseReceiver receiver)
	{
		// With points assigned, the tooltip gets the value before this session (base minus the
		// count) and the current base. Example: Agility 12 with 2 assigned compares 10 against 12.
		// Otherwise the base tooltip is shown.
		if (m_bonusPointsSpent[4] > 0) {
			m_tooltip.UpdateWithPrimaryStat(
				PrimaryStat.Agility,
				m_agilityIcon.gameObject,
				m_character,
				m_character.attributes.currentLevel,
				m_character.attributes.GetPrimaryStatBase(PrimaryStat.Agility) - m_bonusPointsSpent[4],
				m_character.attributes.GetPrimaryStatBase(PrimaryStat.Agility));
		} else {
			base.OnAgilityReceiverMouseOver(receiver);
		}
	}

	public override void OnCunningReceiverMouseOver (MouseReceiver receiver)
	{
		if (m_bonusPointsSpent[5] > 0) {
			m_tooltip.UpdateWithPrimaryStat(
				PrimaryStat.Cunning,
				m_cunningIcon.gameObject,
				m_character,
				m_character.attributes.currentLevel,
				m_character.attributes.GetPrimaryStatBase(PrimaryStat.Cunning) - m_bonusPointsSpent[5],
				m_character.attributes.GetPrimaryStatBase(PrimaryStat.Cunning));
		} else {
			base.OnCunningReceiverMouseOver(receiver);
		}
	}

	public override void OnMagicReceiverMouseOver (MouseReceiver receiver)
	{
		if (m_bonusPointsSpent[2] > 0) {
			m_tooltip.UpdateWithPrimaryStat(
				PrimaryStat.Magic,
				m_magicIcon.gameObject,
				m_character,
				m_character.attributes.currentLevel,
				m_character.attributes.GetPrimaryStatBase(PrimaryStat.Magic) - m_bonusPointsSpent[2],
				m_character.attributes.GetPrimaryStatBase(PrimaryStat.Magic));
		} else {
			base.OnMagicReceiverMouseOver(receiver);
		}
	}

	public override void OnStrengthReceiverMouseOver (MouseReceiver receiver)
	{
		if (m_bonusPointsSpent[1] > 0) {
			m_tooltip.UpdateWithPrimaryStat(
				PrimaryStat.Strength,
				m_strengthIcon.gameObject,
				m_character,
				m_character.attributes.currentLevel,
				m_character.attributes.GetPrimaryStatBase(PrimaryStat.Strength) - m_bonusPointsSpent[1],
				m_character.attributes.GetPrimaryStatBase(PrimaryStat.Strength));
		} else {
			base.OnStrengthReceiverMouseOver(receiver);
		}
	}

	public override void OnVitalityReceiverMouseOver (MouseReceiver receiver)
	{
		if (m_bonusPointsSpent[3] > 0) {
			m_tooltip.UpdateWithPrimaryStat(
				PrimaryStat.Vitality,
				m_vitalityIcon.gameObject,
				m_character,
				m_character.attributes.currentLevel,
				m_character.attributes.GetPrimaryStatBase(PrimaryStat.Vitality) - m_bonusPointsSpent[3],
				m_character.attributes.GetPrimaryStatBase(PrimaryStat.Vitality));
		} else {
			base.OnVitalityReceiverMouseOver(receiver);
		}
	}
}
