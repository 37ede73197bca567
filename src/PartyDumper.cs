/*
 * Writes a plain-text record of the player and party to a timestamped file in the records
 * directory. DumpPartyToFile emits the sections in a fixed order: a summary, the main character,
 * upgrades and inventory, codex completion, a per-element party table, the current party, recent
 * messages and recently slain allies. Each character block comes from WriteCharacterToDumpFile.
 * Each table row comes from WriteElementReportLine, which fills a fresh ElementReport and pads its
 * counts into columns. The writer is closed at the end, and the file path is reported through the
 * message log.
 */
using UnityEngine;
using UnityEngine.Networking;
using System;
using System.Collections.Generic;
using System.IO;

/// <summary>
/// Tallies for one element across a party; the bool fields record whether any Summoner contributed
/// to the matching count.
/// </summary>
public struct ElementReport
{
	public ResistanceType m_resistanceType;
	public int users;
	public bool summonerUser;
	public int immunes;
	public bool summonerImmune;
	public int resistants;
	public bool summonerResistant;
	public int normals;
	public bool summonerNormal;
	public int weaks;
	public bool summonerWeak;

	/// <summary>
	/// Fields only accumulate and are never reset, so each element needs a new instance. Characters
	/// without an ability set or without resistances are left out of that part of the tally. A
	/// character's base resistance counts in at most one of the four buckets; any level other than
	/// those four adds nothing.
	/// </summary>
	public void ReportOnElement(ResistanceType resistanceType, List<Character> party)
	{
		m_resistanceType = resistanceType;
		foreach (Character character in party)
		{
			if (character.abilitySet != null)
			{
				foreach (ActiveAbility ability in character.abilitySet.GetAllActiveAbilities())
				{
					// An ability counts only if it is hostile, matches the element, and its name
					// does not contain "Basic".
					if (ability.hostile && ability.resistanceType == resistanceType && !ability.name.Contains("Basic"))
					{
						users++;
						if (character is Summoner)
						{
							summonerUser = true;
						}
						// Stops after the first match, so a character with several matching
						// abilities still adds just one user.
						break;
					}
				}
			}
			if (character.resistances != null)
			{
				switch (character.resistances.GetBaseResistanceLevel(resistanceType))
				{
				case ResistanceLevel.Immune:
					immunes++;
					if (character is Summoner)
					{
						summonerImmune = true;
					}
					break;
				case ResistanceLevel.Resistant:
					resistants++;
					if (character is Summoner)
					{
						summonerResistant = true;
					}
					break;
				case ResistanceLevel.Normal:
					normals++;
					if (character is Summoner)
					{
						summonerNormal = true;
					}
					break;
				case ResistanceLevel.Weak:
					weaks++;
					if (character is Summoner)
					{
						summonerWeak = true;
					}
					break;
				}
			}
		}
	}
};

public class PartyDumper
{
	public static void DumpPartyToFile(Player player)
	{
		// The name joins the player name with month, day, year, hour, minute, second and
		// millisecond, separated by underscores and without zero padding, so dumps taken at
		// different moments get distinct names.
		string dumpFileName = player.properName + "_" + DateTime.Now.Month + "_" + DateTime.Now.Day + "_" + DateTime.Now.Year + "_" +  DateTime.Now.Hour + "_" + DateTime.Now.Minute+ "_" + DateTime.Now.Second+ "_" + DateTime.Now.Millisecond + ".txt";

		// The directory and name are concatenated directly, so recordsDirectory must already end
		// in a path separator.
		StreamWriter dumpFile = new StreamWriter(SaveManager.recordsDirectory + dumpFileName);

		dumpFile.WriteLine("Demon Party Dump File");
		dumpFile.WriteLine("Version 3/2/2020, Scoring Model: 3/1/2020");
		dumpFile.WriteLine("Dump file created at: " + DateTime.Now.ToString());
		dumpFile.WriteLine(string.Empty);
		dumpFile.WriteLine(string.Empty);
		dumpFile.WriteLine("Summoner " + player.properName + "...");
		dumpFile.WriteLine("was chosen by the " + player.relicName + ",");
		dumpFile.WriteLine("selected " + player.primaryElementName + " as their starting element,");
		if (player.cycle <= 1)
		{
			// The stored score is shown divided by 10, so 1234 prints as 123; the cycle is
			// mentioned only once it exceeds 1.
			dumpFile.WriteLine("has earned a score of " + (player.score/10) + ",");
		}
		else
		{
			dumpFile.WriteLine("has earned a score of " + (player.score/10) + " (presently on cycle " + player.cycle + "),");
		}
		dumpFile.WriteLine("is currently at " + (Demon.activeLevel.displayName) + ",");
		if (player.IsAlive())
		{
			dumpFile.WriteLine("and is still alive!");
		}
		else
		{
			dumpFile.WriteLine("and is quite dead!");
		}
		dumpFile.WriteLine(string.Empty);
		dumpFile.WriteLine(string.Empty);
		dumpFile.WriteLine(string.Empty);

		dumpFile.WriteLine("--==== Main Character ====--");
		dumpFile.WriteLine(string.Empty);
		WriteCharacterToDumpFile(dumpFile, player);
		dumpFile.WriteLine(string.Empty);

		dumpFile.WriteLine("Relic Upgrades:");
		foreach (Upgrade upgrade in player.upgrades)
		{
			dumpFile.WriteLine(upgrade.name + " (" + upgrade.description + ")");
		}
		if (player.inventory != null)
		{
			dumpFile.WriteLine(string.Empty);
			dumpFile.WriteLine("Inventory:");
			foreach (ItemStack stack in player.inventory.stackedItems)
			{
				dumpFile.WriteLine(stack.quantity + " " + GrammarUtility.Capitalize(stack.item.messageName));
			}

			dumpFile.WriteLine(string.Empty);
			dumpFile.WriteLine("Brands:");
			foreach (Brand brand in player.inventory.carriedBrands)
			{
				dumpFile.WriteLine(brand.messageName + " (Lv."+brand.displayLevel+")");

				//print the modifiers in reverse order, to match the backpack and the real order
				List<BrandModifier> reverseList = new List<BrandModifier>(brand.modifiers);
				reverseList.Reverse();
				foreach (BrandModifier modifier in reverseList)
				{
					dumpFile.WriteLine("  " + modifier.GetDescriptionString(brand.level, brand.boonStrength));
				}
			}

		}
		dumpFile.WriteLine(string.Empty);
		dumpFile.WriteLine("Current Credits: " + player.currency);

		// Setting 2 omits the codex section; setting 0 labels it Personal and any other value
		// labels it Shared.
		if (OptionManager.codexDaemonium.currentSetting != 2)
		{
			dumpFile.WriteLine(string.Empty);
			dumpFile.WriteLine("Codex Daemonium Completion");
			List<Character> allCharacters = new List<Character>();
			// The out parameter replaces the list created just above.
			DemonReference.FindAllDemons(out allCharacters);
			int numAll = allCharacters.Count;
			int numActive = 0;
			foreach (Character c in allCharacters)
			{
				if (DemonReference.IsInActiveCodex(c))
				{
					numActive++;
				}
			}
			if (OptionManager.codexDaemonium.currentSetting == 0)
			{
				// Integer percentage: 37 of 120 demons gives 3700/120, which is 30.
				dumpFile.WriteLine("Personal Codex : " + numActive + " / " + numAll + " (" + ((numActive*100)/numAll) + "% complete)");
			}
			else
			{
				dumpFile.WriteLine("Shared Codex   : " + numActive + " / " + numAll + " (" + ((numActive*100)/numAll) + "% complete)");
			}
		}





		dumpFile.WriteLine(string.Empty);
		dumpFile.WriteLine(string.Empty);
		dumpFile.WriteLine(string.Empty);

		dumpFile.WriteLine("--==== Party Overview  ====--");
		dumpFile.WriteLine(string.Empty);
		
		// Column widths match the padding in WriteElementReportLine: 13 for the element name and
		// 11 for each count.
		dumpFile.WriteLine("Element      Users      Immune     Resistant  Normal     Weak       ");
		dumpFile.WriteLine("--------------------------------------------------------------------");

		// Eleven elements are reported in this fixed order, each counted over player.entireParty.
		WriteElementReportLine(dumpFile, ResistanceType.Slash, player.entireParty);
		WriteElementReportLine(dumpFile, ResistanceType.Impact, player.entireParty);
		WriteElementReportLine(dumpFile, ResistanceType.Pierce, player.entireParty);
		WriteElementReportLine(dumpFile, ResistanceType.Fire, player.entireParty);
		WriteElementReportLine(dumpFile, ResistanceType.Ice, player.entireParty);
		WriteElementReportLine(dumpFile, ResistanceType.Electricity, player.entireParty);
		WriteElementReportLine(dumpFile, ResistanceType.Body, player.entireParty);
		WriteElementReportLine(dumpFile, ResistanceType.Mind, player.entireParty);
		WriteElementReportLine(dumpFile, ResistanceType.Matter, player.entireParty);
		WriteElementReportLine(dumpFile, ResistanceType.Light, player.entireParty);
		WriteElementReportLine(dumpFile, ResistanceType.Dark, player.entireParty);

		dumpFile.WriteLine(string.Empty);
		dumpFile.WriteLine("n : Number of party members counted.");
		dumpFile.WriteLine("* : Denotes the main character is included.");
		dumpFile.WriteLine(string.Empty);
		dumpFile.WriteLine(string.Empty);
		dumpFile.WriteLine(string.Empty);

		dumpFile.WriteLine("--==== Current Party ====--");
		dumpFile.WriteLine(string.Empty);
		// The stable gets full character blocks, each followed by two blank lines.
		foreach (Character character in player.stable)
		{
			WriteCharacterToDumpFile(dumpFile, character);
			dumpFile.WriteLine(string.Empty);
			dumpFile.WriteLine(string.Empty);
		}

		dumpFile.WriteLine(string.Empty);
		dumpFile.WriteLine("--==== Recent Messages ====--");
		dumpFile.WriteLine(string.Empty);
		foreach (Message message in MessageLog.currentMessages)
		{
			dumpFile.WriteLine(message.m_text);
		}

		dumpFile.WriteLine(string.Empty);
		dumpFile.WriteLine(string.Empty);
		dumpFile.WriteLine(string.Empty);

		dumpFile.WriteLine("--==== Recently Slain Allies ====--");
		dumpFile.WriteLine(string.Empty);
		foreach (Character character in player.coffin)
		{
			WriteCharacterToDumpFile(dumpFile, character);
			dumpFile.WriteLine(string.Empty);
			dumpFile.WriteLine(string.Empty);
		}

		// Closing flushes the writer; the message shows the full path that was written.
		dumpFile.Close();
		MessageLog.AddMessageAndAcknowledge("A record of your current party has been saved. File name: " + SaveManager.recordsDirectory + dumpFileName, MessageColor.Good, false);
	}

	protected static void WriteCharacterToDumpFile(StreamWriter dumpFile, Character character)
	{
		// An empty nickname shows fullName; otherwise the nickname is followed by the default full
		// name in parentheses.
		if (character.nickname == string.Empty)
		{
			dumpFile.WriteLine("Name : " + character.fullName);
		}
		else
		{
			dumpFile.WriteLine("Name : " + character.nickname + " (" + character.defaultFullName + ")");
		}

		// A character missing any of these four components gets only its name line.
		if (character.abilitySet == null || character.attributes == null || character.damageable == null || character.resistances == null)
		{
			return;
		}

		dumpFile.WriteLine("Level: " + character.attributes.displayLevel);
		dumpFile.WriteLine("MaxHP: " + character.damageable.baseMaximumHealth);
		dumpFile.WriteLine("MaxSP: " + character.abilitySet.maximumStamina);
		dumpFile.WriteLine(string.Empty);

		dumpFile.WriteLine("Strength: " + (character.attributes.GetPrimaryStatTotal(PrimaryStat.Strength)));
		dumpFile.WriteLine("Magic   : " + (character.attributes.GetPrimaryStatTotal(PrimaryStat.Magic)));
		dumpFile.WriteLine("Vitality: " + (character.attributes.GetPrimaryStatTotal(PrimaryStat.Vitality)));
		dumpFile.WriteLine("Agility : " + (character.attributes.GetPrimaryStatTotal(PrimaryStat.Agility)));
		dumpFile.WriteLine("Cunning : " + (character.attributes.GetPrimaryStatTotal(PrimaryStat.Cunning)));
		dumpFile.WriteLine(string.Empty);

		{//write resistances
			string immune = string.Empty;
			string resist = string.Empty;
			string weak = string.Empty;
			
			//using `int` to loop through enums, instead of Array.ForEach()
			for (int i = 1; i < 17; i++)
			{
				ResistanceLevel level = character.resistances.GetBaseResistanceLevel((ResistanceType)i);
				if (level == ResistanceLevel.Immune)
				{
					immune += (ResistanceType)i + " ";
				}
				else if (level == ResistanceLevel.Resistant)
				{
					resist += (ResistanceType)i + " ";
				}
				else if (level == ResistanceLevel.Weak)
				{
					weak += (ResistanceType)i + " ";
				}
			}

			if (immune != string.Empty)
			{
				dumpFile.WriteLine("Immune: " + immune);
			}
			if (resist != string.Empty)
			{
				dumpFile.WriteLine("Resist: " + resist);
			}
			if (weak != string.Empty)
			{
				dumpFile.WriteLine("Weak  : " + weak);
			}
			if (immune == string.Empty && resist == string.Empty && weak == string.Empty)
			{
				dumpFile.WriteLine("No immunities, resistances, or weaknesses.");
			}
		}

		dumpFile.WriteLine(string.Empty);
		// The brand block appears only when the character is brandable and currently has a brand.
		if (character.brandable != null && character.brandable.brand != null)
		{
			dumpFile.WriteLine("Soul Brand:");
			dumpFile.WriteLine(character.brandable.brand.messageName + " (Lv." + character.brandable.brand.displayLevel + ")");

			//print the modifiers in reverse order, to match the backpack and the real order
			List<BrandModifier> reverseList = new List<BrandModifier>(character.brandable.brand.modifiers);
			reverseList.Reverse();
			foreach (BrandModifier modifier in reverseList)
			{
				dumpFile.WriteLine("  " + modifier.GetDescriptionString(character.brandable.brand.level, character.brandable.brand.boonStrength));
			}
			dumpFile.WriteLine(string.Empty);
		}

		dumpFile.WriteLine("Abilities Known:");

		int abilityNumber = 1;
		
		// Numbering starts at 1. Active abilities without reaction triggers show their SP cost,
		// those with triggers say Reactive, and any other ability says Passive. Write leaves the
		// line open so the cooldown branch below can close it.
		foreach (Ability ability in character.abilitySet.GetAllLearnedAbilities())
		{
			ActiveAbility active = ability as ActiveAbility;

			if (active != null)
			{
				if (active.reactionTriggers.Count == 0)
				{
					dumpFile.Write(abilityNumber + ") " + ability.name + " (Type: " + ability.resistanceType + ", " + active.baseStaminaCost + " SP. " + ability.description);
				}
				else
				{
					dumpFile.Write(abilityNumber + ") " + ability.name + " (Type: " + ability.resistanceType + ", Reactive. " + ability.description);
				}
			}
			else
			{
				dumpFile.Write(abilityNumber + ") " + ability.name + " (Type: " + ability.resistanceType + ", Passive. " + ability.description);
			}

			List<CooldownData> abilityCooldowns = new List<CooldownData>(ability.GetCooldownsForUser(character));
			if (abilityCooldowns.Count > 0)
			{
				// Only the first cooldown is printed, and its amount is divided by 10, so 30
				// prints as 3.
				dumpFile.WriteLine(" Cooldown: " + abilityCooldowns[0].type + " (" + abilityCooldowns[0].amount/10 + "))");
			}
			else
			{
				dumpFile.WriteLine(")");
			}

			abilityNumber++;
		}

		// Fills the remaining numbered slots with dashes while the counter is below abilitySlots:
		// with 3 learned abilities and 6 slots, placeholders 4) and 5) are written.
		for (; abilityNumber < character.abilitySet.abilitySlots; ++abilityNumber)
		{
			dumpFile.WriteLine(abilityNumber + ") ------------");
		}
	}

	protected static void WriteElementReportLine(StreamWriter dumpFile, ResistanceType resistanceType, List<Character> party)
	{
		// A new struct starts every counter at zero and every flag at false for this element.
		ElementReport elementReport = new ElementReport();
		elementReport.ReportOnElement(resistanceType, party);

		string line = string.Empty;
		string part = string.Empty;
		
		// The element name is padded to 13 characters and each count to 11. A "*" is added before
		// padding, so 2 users including a summoner becomes "2*" followed by nine spaces.
		line += resistanceType.ToString().PadRight(13);

		part = ((int)elementReport.users).ToString();
		if (elementReport.summonerUser)
		{
			part += "*";
		}
		line += part.PadRight(11);

		part = elementReport.immunes.ToString();
		if (elementReport.summonerImmune)
		{
			part += "*";
		}
		line += part.PadRight(11);

		part = elementReport.resistants.ToString();
		if (elementReport.summonerResistant)
		{
			part += "*";
		}
		line += part.PadRight(11);

		part = elementReport.normals.ToString();
		if (elementReport.summonerNormal)
		{
			part += "*";
		}
		line += part.PadRight(11);

		part = elementReport.weaks.ToString();
		if (elementReport.summonerWeak)
		{
			part += "*";
		}
		line += part.PadRight(11);

		dumpFile.WriteLine(line);
	}
};
