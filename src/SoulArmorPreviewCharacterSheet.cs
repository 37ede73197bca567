/*
 * Shows a character sheet comparing a character against another character, the soul armor source,
 * with HP, speed and resistances shown next to the values taken from the source. The
 * three-argument Initialize stores the source and precomputes the resistance health change. It
 * then registers for input and draws the main page. DisplayBasicInformation and DisplayResistances
 * compare the character with the source at draw time.
 */
using System;
using UnityEngine;

public class SoulArmorPreviewCharacterSheet : CharacterSheet
{
	/// <summary>
	/// Character whose values are previewed; null when setup fell back to the two-argument
	/// overload.
	/// </summary>
	protected Character m_soulArmorSource;
	/// <summary>
	/// Resistance part of the health change: the source's summed per-type health modifiers minus
	/// the character's current one, plus the -10 rule from Initialize.
	/// </summary>
	protected int m_previewResistanceHealthModifier;

	protected override void DisplayBasicInformation ()
	{
		m_characterIcon.CopyAppearance(m_character.gameObject);
		m_characterIcon.Show();
		m_textArea.MoveCursor(new IVector2(11, (m_textArea.size.y - 1)));
		m_textArea.SetTextColor(TextArea.k_defaultTextColor);
		m_textArea.Write(GrammarUtility.Capitalize(m_character.fullName));
		m_character.WriteRankTag(m_textArea);
		
		Entity leader = AiController.GetLeaderOf(m_character.aiController);
		
		if (leader is Summoner && !(leader is Player))
		{
			m_textArea.SetTextColor(TextArea.k_defaultTextColor);
			m_textArea.Write(" (Serves ");
			m_textArea.SetTextColor(new Color32(192, 64, 64, 255));
			m_textArea.Write(leader.messageName);
			m_textArea.SetTextColor(TextArea.k_defaultTextColor);
			m_textArea.Write(")");
		}
		
		if (m_character.enchantable != null)
		{
			m_statusDisplay.UpdateDisplay();
		}
		
		m_textArea.MoveCursor(new IVector2(11, (m_textArea.size.y - 3)));
		m_textArea.SetTextColor(TextArea.k_defaultTextColor);
		m_textArea.Write("Level : " + m_character.attributes.displayLevel + " (" + m_character.attributes.levelProgress + "%)");
		
		m_textArea.MoveCursor(new IVector2(11, (m_textArea.size.y - 4)));
		m_textArea.Write("HP    : ");
		
		// The HP bonus is the difference in adjusted health modifiers; the vitality delta is
		// always zero here.
		if (m_soulArmorSource != null)
		{
			m_character.damageable.WriteHealthTotal(m_textArea, true, m_soulArmorSource.attributes.adjustedHealthModifier - m_character.attributes.adjustedHealthModifier, m_previewResistanceHealthModifier, 0);
		}
		else
		{
			m_character.damageable.WriteHealthTotal(m_textArea, true, 0, 0, 0);
		}
		
		m_textArea.MoveCursor(new IVector2(11, (m_textArea.size.y - 5)));
		m_textArea.SetTextColor(TextArea.k_defaultTextColor);
		m_textArea.Write("SP    : ");
		
		if (m_character.abilitySet.stamina >= (m_character.abilitySet.maximumStaminaCost * 2))
		{
			m_textArea.SetTextColor(TextArea.k_defaultTextColor);
		}
		else if (m_character.abilitySet.stamina >= m_character.abilitySet.maximumStaminaCost)
		{
			m_textArea.SetTextColor(new Color32(255, 224, 0, 255));
		}
		else
		{
			m_textArea.SetTextColor(ColorUtility.AlternateColors(new Color32(224, 0, 0, 255), TextArea.k_defaultTextColor));
		}
		
		m_textArea.Write(m_character.abilitySet.stamina.ToString().PadLeft(3));
		m_textArea.SetTextColor(TextArea.k_defaultTextColor);
		m_textArea.Write(" / " + m_character.abilitySet.maximumStamina.ToString().PadLeft(3));
		
		m_textArea.MoveCursor(new IVector2(11, (m_textArea.size.y - 6)));
		m_textArea.Write("Speed : ");
		m_character.attributes.WriteStatValue(m_textArea, DerivedStat.Speed);
		
		// Adds the difference in speed modifiers to the current derived speed, e.g. source 10,
		// character 0 and current speed 100 prints 110% in green.
		if (m_soulArmorSource != null && m_soulArmorSource.attributes.speedModifier != m_character.attributes.speedModifier)
		{
			int speedModifierBonus = m_soulArmorSource.attributes.speedModifier - m_character.attributes.speedModifier;
			m_textArea.SetTextColor(TextArea.k_highlightTextColor);
			m_textArea.Write(" -> ");
			
			if (m_character.attributes.speedModifier < m_soulArmorSource.attributes.speedModifier)
			{
				m_textArea.SetTextColor(new Color32(0, 255, 0, 255));
			}
			else if (m_character.attributes.speedModifier > m_soulArmorSource.attributes.speedModifier)
			{
				m_textArea.SetTextColor(new Color32(255, 0, 0, 255));
			}
			
			int previewSpeedModifier = m_character.attributes.GetDerivedStatValue(DerivedStat.Speed, -1) + speedModifierBonus;
			m_textArea.Write(previewSpeedModifier + "%");
		}
	}

	protected override void DisplayResistances ()
	{
		m_textArea.MoveCursor(new IVector2(0, (m_textArea.size.y - 19)));
		// Resistance rows are written against the source character.
		m_character.resistances.WriteResistanceData(m_soulArmorSource, m_textArea);
	}

	public override void Initialize (Character character, CharacterSheetResult characterSheetResultDelegate)
	{
		Debug.LogWarning("CharacterSheet.Initialize: No soul armor source passed!");
		base.Initialize(character, characterSheetResultDelegate);
	}

	public void Initialize (Character character, CharacterSheetResult characterSheetResultDelegate, Character soulArmorSource)
	{
		if (soulArmorSource != null)
		{
			m_soulArmorSource = soulArmorSource;
			// Starts from minus the character's current modifier, so adding the source's per-type
			// modifiers below leaves the difference. Example: current 5 and source modifiers
			// summing to 15 give 10.
			m_previewResistanceHealthModifier = (character.resistances.healthModifier * -1);
			bool hasWeakness = false;
			
			if (character.resistances != null && character.resistances.appliesHealthModifier)
			{
				foreach (ResistanceType resistanceType in System.Enum.GetValues(typeof(ResistanceType)))
				{
					if (resistanceType == ResistanceType.Count)
					{
						continue;
					}
					
					ResistanceLevel resistLevel = m_soulArmorSource.resistances.GetBaseResistanceLevel(resistanceType);
					
					if (resistLevel == ResistanceLevel.Weak)
					{
						hasWeakness = true;
					}
					
					m_previewResistanceHealthModifier += Resistances.GetHealthModifierForResistanceTypeAndLevel(resistanceType, resistLevel);
				}
			}
			
			// The -10 applies when the source has no Weak resistance, including when the loop
			// above was skipped.
			if (!hasWeakness)
			{
				m_previewResistanceHealthModifier += -10;
			}
			
			// Setup follows the same steps as the base Initialize, after the preview value is
			// ready.
			InputManager.RegisterInputReceiver(this);
			m_character = character;
			m_characterSheetResultDelegate = characterSheetResultDelegate;
			InitializeDisplay();
			DisplayPage(CharacterSheetPage.Main);
		}
		else
		{
			Debug.LogWarning("CharacterSheet.Initialize: Invalid soul armor source passed!");
			Initialize(character, characterSheetResultDelegate);
		}
	}

	/// <summary>
	/// Writes only the key hints, with no abilities line.
	/// </summary>
	protected override void UpdateInstructions ()
	{
		m_textArea.MoveCursor(new IVector2(0, (m_textArea.size.y - 33)));
		m_textArea.SetTextColor(TextArea.k_highlightTextColor);
		m_textArea.Write("Enter: Confirm    " + (char)27 + " " + (char)26 + ": Change Page    Escape: Cancel");
	}
}
