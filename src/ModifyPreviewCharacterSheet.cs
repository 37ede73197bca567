/*
 * Shows a character sheet that previews what a CharacterModifier would do to a character, printing
 * each value it would give beside the current one, in green when higher and red when lower. The
 * three-argument Initialize computes every preview number once, up front, into the protected
 * fields. It then registers for input and draws the main page. The Display overrides and
 * mouse-over handlers only read those fields afterwards. Primary stats are rebuilt by replaying
 * level-up growth with the modifier's growth bonuses, and the health change comes from resistance
 * and vitality differences.
 */
using System;
using UnityEngine;

public class ModifyPreviewCharacterSheet : CharacterSheet
{
	/// <summary>
	/// Modifier being previewed; null when setup fell back to the two-argument overload, and every
	/// display branch checks it before using preview values.
	/// </summary>
	protected CharacterModifier m_previewModifier;
	/// <summary>
	/// Change in the health modifier from resistances if the modifier were applied, including the
	/// -10 adjustment made in Initialize; passed to WriteHealthTotal.
	/// </summary>
	protected int m_previewResistanceHealthModifier;
	/// <summary>
	/// Preview vitality minus base vitality, also passed to WriteHealthTotal.
	/// </summary>
	protected int m_previewVitalityModifier;
	/// <summary>
	/// Primary stat values the modifier would produce, indexed by (int)PrimaryStat; Initialize
	/// counts them up from zero rather than adding to the current base values.
	/// </summary>
	protected int[] m_previewStats = new int[6];

	/// <summary>
	/// Writes the header block: icon, name, rank tag, leader, level, HP, SP and speed. With a
	/// modifier set, its name is put before the character's name and preview values are appended.
	/// </summary>
	protected override void DisplayBasicInformation ()
	{
		m_characterIcon.CopyAppearance(m_character.gameObject);
		m_characterIcon.Show();
		m_textArea.MoveCursor(new IVector2(11, (m_textArea.size.y - 1)));
		
		if (m_previewModifier != null)
		{
			m_textArea.SetTextColor(TextArea.k_highlightTextColor);
			m_textArea.Write(m_previewModifier.name + " " + m_character.fullName);
		}
		else
		{
			m_textArea.SetTextColor(TextArea.k_defaultTextColor);
			m_textArea.Write(GrammarUtility.Capitalize(m_character.fullName));
		}
		
		m_character.WriteRankTag(m_textArea);
		
		Entity leader = AiController.GetLeaderOf(m_character.aiController);
		
		// Only a summoner leader that is not the player is named, in red.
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
		
		// With a modifier, WriteHealthTotal gets the modifier's flat health bonus plus the
		// resistance and vitality deltas from Initialize; without one every adjustment is zero.
		if (m_previewModifier != null)
		{
			m_character.damageable.WriteHealthTotal(m_textArea, true, m_previewModifier.healthBonus, m_previewResistanceHealthModifier, m_previewVitalityModifier);
		}
		else
		{
			m_character.damageable.WriteHealthTotal(m_textArea, true, 0, 0, 0);
		}
		
		m_textArea.MoveCursor(new IVector2(11, (m_textArea.size.y - 5)));
		m_textArea.SetTextColor(TextArea.k_defaultTextColor);
		m_textArea.Write("SP    : ");
		
		// Stamina colour bands: at least twice the largest ability cost stays default, at least
		// one cost is yellow, and anything less alternates red and default. Example: maximum cost
		// 20 and stamina 30 gives yellow.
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
		
		// A zero speed bonus prints no arrow or preview at all.
		if (m_previewModifier != null && m_previewModifier.speedBonus != 0)
		{
			m_textArea.SetTextColor(TextArea.k_highlightTextColor);
			m_textArea.Write(" -> ");
			
			if (m_previewModifier.speedBonus > 0)
			{
				m_textArea.SetTextColor(new Color32(0, 255, 0, 255));
			}
			else if (m_previewModifier.speedBonus < 0)
			{
				m_textArea.SetTextColor(new Color32(255, 0, 0, 255));
			}
			
			// Preview speed is the current derived speed plus the flat bonus, e.g. 100 with a
			// bonus of -10 prints 90%.
			int previewSpeedModifier = m_character.attributes.GetDerivedStatValue(DerivedStat.Speed, -1) + m_previewModifier.speedBonus;
			m_textArea.Write(previewSpeedModifier + "%");
		}
	}

	protected override void DisplayResistances ()
	{
		m_textArea.MoveCursor(new IVector2(0, (m_textArea.size.y - 19)));
		m_character.resistances.WriteResistanceData(m_textArea, m_previewModifier);
	}

	/// <summary>
	/// Lists the five primary stats two rows apart. With a modifier, each row adds the preview
	/// value: green above base, red below, and left in the highlight colour when equal.
	/// </summary>
	protected override void DisplayStats ()
	{
		m_strengthReceiver.Enable();
		m_magicReceiver.Enable();
		m_vitalityReceiver.Enable();
		m_agilityReceiver.Enable();
		m_cunningReceiver.Enable();
		
		m_textArea.MoveCursor(new IVector2(4, (m_textArea.size.y - 9)));
		m_textArea.SetTextColor(TextArea.k_defaultTextColor);
		m_strengthIcon.Show();
		m_textArea.Write("Strength : " + m_character.attributes.GetPrimaryStatBase(PrimaryStat.Strength).ToString().PadLeft(3));
		
		if (m_previewModifier != null)
		{
			m_textArea.SetTextColor(TextArea.k_highlightTextColor);
			m_textArea.Write("  " + (char)16 + " ");
			
			// The same comparison repeats for each stat below; the colour is reset to default
			// after the value so the next row's label is not tinted.
			if (m_previewStats[(int)PrimaryStat.Strength] > m_character.attributes.GetPrimaryStatBase(PrimaryStat.Strength))
			{
				m_textArea.SetTextColor(new Color32(0, 255, 0, 255));
			}
			else if (m_previewStats[(int)PrimaryStat.Strength] < m_character.attributes.GetPrimaryStatBase(PrimaryStat.Strength))
			{
				m_textArea.SetTextColor(new Color32(255, 0, 0, 255));
			}
			
			m_textArea.Write(m_previewStats[(int)PrimaryStat.Strength].ToString().PadLeft(3));
			m_textArea.SetTextColor(TextArea.k_defaultTextColor);
		}
		
		m_textArea.MoveCursor(new IVector2(4, (m_textArea.size.y - 11)));
		m_magicIcon.Show();
		m_textArea.Write("Magic    : " + m_character.attributes.GetPrimaryStatBase(PrimaryStat.Magic).ToString().PadLeft(3));
		
		if (m_previewModifier != null)
		{
			m_textArea.SetTextColor(TextArea.k_highlightTextColor);
			m_textArea.Write("  " + (char)16 + " ");
			
			if (m_previewStats[(int)PrimaryStat.Magic] > m_character.attributes.GetPrimaryStatBase(PrimaryStat.Magic))
			{
				m_textArea.SetTextColor(new Color32(0, 255, 0, 255));
			}
			else if (m_previewStats[(int)PrimaryStat.Magic] < m_character.attributes.GetPrimaryStatBase(PrimaryStat.Magic))
			{
				m_textArea.SetTextColor(new Color32(255, 0, 0, 255));
			}
			
			m_textArea.Write(m_previewStats[(int)PrimaryStat.Magic].ToString().PadLeft(3));
			m_textArea.SetTextColor(TextArea.k_defaultTextColor);
		}
		
		m_textArea.MoveCursor(new IVector2(4, (m_textArea.size.y - 13)));
		m_vitalityIcon.Show();
		m_textArea.Write("Vitality : " + m_character.attributes.GetPrimaryStatBase(PrimaryStat.Vitality).ToString().PadLeft(3));
		
		if (m_previewModifier != null)
		{
			m_textArea.SetTextColor(TextArea.k_highlightTextColor);
			m_textArea.Write("  " + (char)16 + " ");
			
			if (m_previewStats[(int)PrimaryStat.Vitality] > m_character.attributes.GetPrimaryStatBase(PrimaryStat.Vitality))
			{
				m_textArea.SetTextColor(new Color32(0, 255, 0, 255));
			}
			else if (m_previewStats[(int)PrimaryStat.Vitality] < m_character.attributes.GetPrimaryStatBase(PrimaryStat.Vitality))
			{
				m_textArea.SetTextColor(new Color32(255, 0, 0, 255));
			}
			
			m_textArea.Write(m_previewStats[(int)PrimaryStat.Vitality].ToString().PadLeft(3));
			m_textArea.SetTextColor(TextArea.k_defaultTextColor);
		}
		
		m_textArea.MoveCursor(new IVector2(4, (m_textArea.size.y - 15)));
		m_agilityIcon.Show();
		m_textArea.Write("Agility  : " + m_character.attributes.GetPrimaryStatBase(PrimaryStat.Agility).ToString().PadLeft(3));
		
		if (m_previewModifier != null)
		{
			m_textArea.SetTextColor(TextArea.k_highlightTextColor);
			m_textArea.Write("  " + (char)16 + " ");
			
			if (m_previewStats[(int)PrimaryStat.Agility] > m_character.attributes.GetPrimaryStatBase(PrimaryStat.Agility))
			{
				m_textArea.SetTextColor(new Color32(0, 255, 0, 255));
			}
			else if (m_previewStats[(int)PrimaryStat.Agility] < m_character.attributes.GetPrimaryStatBase(PrimaryStat.Agility))
			{
				m_textArea.SetTextColor(new Color32(255, 0, 0, 255));
			}
			
			m_textArea.Write(m_previewStats[(int)PrimaryStat.Agility].ToString().PadLeft(3));
			m_textArea.SetTextColor(TextArea.k_defaultTextColor);
		}
		
		m_textArea.MoveCursor(new IVector2(4, (m_textArea.size.y - 17)));
		m_cunningIcon.Show();
		m_textArea.Write("Cunning  : " + m_character.attributes.GetPrimaryStatBase(PrimaryStat.Cunning).ToString().PadLeft(3));
		
		if (m_previewModifier != null)
		{
			m_textArea.SetTextColor(TextArea.k_highlightTextColor);
			m_textArea.Write("  " + (char)16 + " ");
			
			if (m_previewStats[(int)PrimaryStat.Cunning] > m_character.attributes.GetPrimaryStatBase(PrimaryStat.Cunning))
			{
				m_textArea.SetTextColor(new Color32(0, 255, 0, 255));
			}
			else if (m_previewStats[(int)PrimaryStat.Cunning] < m_character.attributes.GetPrimaryStatBase(PrimaryStat.Cunning))
			{
				m_textArea.SetTextColor(new Color32(255, 0, 0, 255));
			}
			
			m_textArea.Write(m_previewStats[(int)PrimaryStat.Cunning].ToString().PadLeft(3));
			m_textArea.SetTextColor(TextArea.k_defaultTextColor);
		}
	}

	/// <summary>
	/// Shows the modifier listing only when the character has a passedModifier, yet the listing is
	/// filled with m_previewModifier, not passedModifier.
	/// </summary>
	protected override void DisplayModifier ()
	{
		if (m_character.passedModifier != null)
		{
			m_textArea.MoveCursor(new IVector2(30, (m_textArea.size.y - 8)));
			m_textArea.SetTextColor(TextArea.k_defaultTextColor);
			m_textArea.WriteAndWrap("New Modifier   :");
			
			// One listing is requested on first use and reused on later redraws.
			if (m_modifierListing == null)
			{
				m_modifierListing = ListingManager.RequestModifierListings(1)[0];
			}
			
			m_modifierListing.ReconfigureDisplay(0, string.Empty, true);
			m_modifierListing.Assign(m_previewModifier, string.Empty);
			m_modifierListing.Enable();
			m_modifierListing.UpdateDisplay();
			// Null delegates leave the listing without mouse handling.
			m_modifierListing.SetMouseDelegates(null, null);
			m_modifierListing.Show();
			// Parenting to this sheet places the listing at the given local offset relative to it.
			m_modifierListing.transform.parent = transform;
			m_modifierListing.transform.localPosition = new Vector3(9f, 11.5f, 0f);
		}
		else if (m_modifierListing != null)
		{
			// Hides a listing left over from an earlier draw.
			m_modifierListing.Hide();
		}
	}

	/// <summary>
	/// This overload is reached only without a preview modifier. Then the fields stay null and
	/// zero, and UpdateInstructions leaves out the abilities line.
	/// </summary>
	public override void Initialize (Character character, CharacterSheetResult characterSheetResultDelegate)
	{
		Debug.LogWarning("CharacterSheet.Initialize: No preview modifier passed!");
		base.Initialize(character, characterSheetResultDelegate);
	}

	/// <summary>
	/// Computes every preview field from the character and modifier, then does the base setup:
	/// registers for input, stores the character and callback, initializes the display and opens
	/// the main page. A null modifier goes through the two-argument overload instead.
	/// </summary>
	public void Initialize (Character character, CharacterSheetResult characterSheetResultDelegate, CharacterModifier previewModifier)
	{
		if (previewModifier != null)
		{
			m_previewModifier = previewModifier;
			// Effective growth rate per stat: the character's rate plus the modifier's growth
			// bonus.
			int[] currentStats = new int[6];
			currentStats[(int)PrimaryStat.Strength] = character.attributes.strengthGrowthRate + m_previewModifier.strengthGrowthBonus;
			currentStats[(int)PrimaryStat.Magic] = character.attributes.magicGrowthRate + m_previewModifier.magicGrowthBonus;
			currentStats[(int)PrimaryStat.Vitality] = character.attributes.vitalityGrowthRate + m_previewModifier.vitalityGrowthBonus;
			currentStats[(int)PrimaryStat.Agility] = character.attributes.agilityGrowthRate + m_previewModifier.agilityGrowthBonus;
			currentStats[(int)PrimaryStat.Cunning] = character.attributes.cunningGrowthRate + m_previewModifier.cunningGrowthBonus;
			int[] statValues = new int[6];
			// Replays five stat points per level. Each pass either gives a point to the stat with
			// the largest accumulator above 99, taking 100 from it, or, if none qualifies, adds
			// every growth rate to its accumulator. Example: rates Strength 60 and Magic 50 reach
			// 120 and 100 after two additions; Strength wins and drops to 20, and the next pass
			// gives Magic its point.
			int levelCounter = (character.attributes.currentLevel * 5);
			
			while (levelCounter > 0)
			{
				// Starting at 99 means only accumulators of 100 or more qualify; the strict
				// comparison gives ties to the stat that comes first in the enum.
				int highestGrowth = 99;
				PrimaryStat highestStat = PrimaryStat.None;
				
				foreach (PrimaryStat stat in System.Enum.GetValues(typeof(PrimaryStat)))
				{
					if (stat == PrimaryStat.None)
					{
						continue;
					}
					
					if (statValues[(int)stat] > highestGrowth)
					{
						highestGrowth = statValues[(int)stat];
						highestStat = stat;
					}
				}
				
				if (highestStat != PrimaryStat.None)
				{
					m_previewStats[(int)highestStat]++;
					statValues[(int)highestStat] -= 100;
					levelCounter--;
				}
				else
				{
					statValues[(int)PrimaryStat.Strength] += currentStats[(int)PrimaryStat.Strength];
					statValues[(int)PrimaryStat.Magic] += currentStats[(int)PrimaryStat.Magic];
					statValues[(int)PrimaryStat.Vitality] += currentStats[(int)PrimaryStat.Vitality];
					statValues[(int)PrimaryStat.Agility] += currentStats[(int)PrimaryStat.Agility];
					statValues[(int)PrimaryStat.Cunning] += currentStats[(int)PrimaryStat.Cunning];
				}
			}
			
			// For each resistance the modifier would raise, the gap between the new level's health
			// modifier and the current level's is added.
			m_previewResistanceHealthModifier = 0;
			bool hasWeakness = false;
			bool hasWeaknessResist = false;
			
			if (character.resistances != null && character.resistances.appliesHealthModifier)
			{
				foreach (ResistanceType resistanceType in System.Enum.GetValues(typeof(ResistanceType)))
				{
					if (resistanceType == ResistanceType.Count)
					{
						continue;
					}
					
					ResistanceLevel resistLevel = character.resistances.GetBaseResistanceLevel(resistanceType);
					
					// hasWeaknessResist is set when a base weakness is covered by neither immunity
					// nor resistance from the modifier.
					if (resistLevel == ResistanceLevel.Weak)
					{
						hasWeakness = true;
						
						if (!m_previewModifier.GrantsImmunityTo(resistanceType) && !m_previewModifier.GrantsResistanceTo(resistanceType))
						{
							hasWeaknessResist = true;
						}
					}
					
					// Immunity takes precedence over resistance. Resistance only counts when the
					// current level is below Resistant, so nothing is added for levels already
					// there or higher.
					if (m_previewModifier.GrantsImmunityTo(resistanceType) && resistLevel != ResistanceLevel.Immune)
					{
						m_previewResistanceHealthModifier += (Resistances.GetHealthModifierForResistanceTypeAndLevel(resistanceType, ResistanceLevel.Immune) - Resistances.GetHealthModifierForResistanceTypeAndLevel(resistanceType, resistLevel));
					}
					else if (m_previewModifier.GrantsResistanceTo(resistanceType) && resistLevel < ResistanceLevel.Resistant)
					{
						m_previewResistanceHealthModifier += (Resistances.GetHealthModifierForResistanceTypeAndLevel(resistanceType, ResistanceLevel.Resistant) - Resistances.GetHealthModifierForResistanceTypeAndLevel(resistanceType, resistLevel));
					}
				}
			}
			
			// The -10 applies only when the character has at least one weakness and the modifier
			// covers all of them. If resistances are absent or apply no health modifier,
			// hasWeakness stays false and nothing is added.
			if (hasWeakness && !hasWeaknessResist)
			{
				m_previewResistanceHealthModifier += -10;
			}
			
			// Vitality delta, e.g. a preview of 14 against a base of 12 gives +2.
			m_previewVitalityModifier = m_previewStats[(int)PrimaryStat.Vitality] - character.attributes.GetPrimaryStatBase(PrimaryStat.Vitality);
			
			// Setup runs only after all preview fields are filled, so the first draw already sees
			// them.
			InputManager.RegisterInputReceiver(this);
			m_character = character;
			m_characterSheetResultDelegate = characterSheetResultDelegate;
			InitializeDisplay();
			DisplayPage(CharacterSheetPage.Main);
		}
		else
		{
			Debug.LogWarning("CharacterSheet.Initialize: Invalid preview modifier passed!");
			// This overload logs again and runs the base setup, leaving the preview fields null
			// and zero.
			Initialize(character, characterSheetResultDelegate);
		}
	}

	/// <summary>
	/// With a modifier set, the number of abilities it grants is written above the key hints.
	/// </summary>
	protected override void UpdateInstructions ()
	{
		if (m_previewModifier != null)
		{
			m_textArea.MoveCursor(new IVector2(0, (m_textArea.size.y - 32)));
			m_textArea.SetTextColor(TextArea.k_highlightTextColor);
			m_textArea.Write(m_previewModifier.abilitiesGranted.ToString());
			m_textArea.SetTextColor(TextArea.k_defaultTextColor);
			m_textArea.Write(" new (random) abilities will be gained.");
		}
		m_textArea.MoveCursor(new IVector2(0, (m_textArea.size.y - 33)));
		m_textArea.SetTextColor(TextArea.k_highlightTextColor);
		m_textArea.Write("Enter: Confirm    " + (char)27 + " " + (char)26 + ": Change Page    Escape: Cancel");
	}

	/// <summary>
	/// Shows a tooltip with both current and preview values when they differ, and the base tooltip
	/// otherwise; the four handlers below follow the same pattern.
	/// </summary>
	public override void OnAgilityReceiverMouseOver (MouseReceiver receiver)
	{
		if (m_character.attributes.GetPrimaryStatBase(PrimaryStat.Agility) != m_previewStats[(int)PrimaryStat.Agility])
		{
			m_tooltip.UpdateWithPrimaryStat(PrimaryStat.Agility, m_agilityIcon.gameObject, m_character, m_character.attributes.currentLevel, m_character.attributes.GetPrimaryStatBase(PrimaryStat.Agility), m_previewStats[(int)PrimaryStat.Agility]);
		}
		else
		{
			base.OnAgilityReceiverMouseOver(receiver);
		}
	}

	public override void OnCunningReceiverMouseOver (MouseReceiver receiver)
	{
		if (m_character.attributes.GetPrimaryStatBase(PrimaryStat.Cunning) != m_previewStats[(int)PrimaryStat.Cunning])
		{
			m_tooltip.UpdateWithPrimaryStat(PrimaryStat.Cunning, m_cunningIcon.gameObject, m_character, m_character.attributes.currentLevel, m_character.attributes.GetPrimaryStatBase(PrimaryStat.Cunning), m_previewStats[(int)PrimaryStat.Cunning]);
		}
		else
		{
			base.OnCunningReceiverMouseOver(receiver);
		}
	}

	public override void OnMagicReceiverMouseOver (MouseReceiver receiver)
	{
		if (m_character.attributes.GetPrimaryStatBase(PrimaryStat.Magic) != m_previewStats[(int)PrimaryStat.Magic])
		{
			m_tooltip.UpdateWithPrimaryStat(PrimaryStat.Magic, m_magicIcon.gameObject, m_character, m_character.attributes.currentLevel, m_character.attributes.GetPrimaryStatBase(PrimaryStat.Magic), m_previewStats[(int)PrimaryStat.Magic]);
		}
		else
		{
			base.OnMagicReceiverMouseOver(receiver);
		}
	}

	public override void OnStrengthReceiverMouseOver (MouseReceiver receiver)
	{
		if (m_character.attributes.GetPrimaryStatBase(PrimaryStat.Strength) != m_previewStats[(int)PrimaryStat.Strength])
		{
			m_tooltip.UpdateWithPrimaryStat(PrimaryStat.Strength, m_strengthIcon.gameObject, m_character, m_character.attributes.currentLevel, m_character.attributes.GetPrimaryStatBase(PrimaryStat.Strength), m_previewStats[(int)PrimaryStat.Strength]);
		}
		else
		{
			base.OnStrengthReceiverMouseOver(receiver);
		}
	}

	public override void OnVitalityReceiverMouseOver (MouseReceiver receiver)
	{
		if (m_character.attributes.GetPrimaryStatBase(PrimaryStat.Vitality) != m_previewStats[(int)PrimaryStat.Vitality])
		{
			m_tooltip.UpdateWithPrimaryStat(PrimaryStat.Vitality, m_vitalityIcon.gameObject, m_character, m_character.attributes.currentLevel, m_character.attributes.GetPrimaryStatBase(PrimaryStat.Vitality), m_previewStats[(int)PrimaryStat.Vitality]);
		}
		else
		{
			base.OnVitalityReceiverMouseOver(receiver);
		}
	}
}
