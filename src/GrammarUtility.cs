/*
 * Builds English action messages from a source entity, a verb and a target entity.
 * CreateActionMessage joins three pieces, each made by a Resolve method: a subject (article plus
 * name, or a possessive agent), a verb conjugated for that subject, and an object that turns
 * reflexive when source and target are the same object. The player is named as "you" or "your",
 * everyone else in the third person. WordWrap is a separate helper that TextArea uses to split
 * text into lines.
 */
using System.Collections.Generic;
using UnityEngine;

public class GrammarUtility : MonoBehaviour
{
	/// <summary>
	/// Uppercases only the first character; empty input returns an empty string, and content must
	/// not be null.
	/// </summary>
	public static string Capitalize(string content)
	{
		if (content.Length <= 0)
			return string.Empty;

		string str = content;
		str = str.Substring(0, 1).ToUpper() + str.Substring(1);
		return str;
	}

	/// <summary>
	/// Returns an empty string when a sight tracker exists and neither side is non-null and also
	/// visible or on the player's faction. Example: player source, target "goblin" and verb "hit"
	/// give "you" + "hit" + "the goblin" + "." = "You hit the goblin."
	/// </summary>
	public static string CreateActionMessage(Entity source, Entity target, string verb, string puncuation = ".", string sourceAgentName = "", string targetAgentName = "")
	{
		// with text acting as a call to action, slip out early if we have no way to display the message

		if (Demon.player != null && Demon.player.sightTracker != null)
		{
			// no text if neither source nor target are visible...
			if ((source == null || (!Demon.player.sightTracker.CanSee(source.position) && source.faction != Faction.Player))
			&& (target == null || (!Demon.player.sightTracker.CanSee(target.position) && target.faction != Faction.Player)))
				return string.Empty;
		}

		// begin
		string msg = string.Empty;
		string section = string.Empty;

		// sentence beginning (possible unique source)
		Character character = source as Character;
		// A self-targeted action by a unique or nicknamed source takes the unique path, where an
		// agent reads as "his", "her" or "its" plus the agent.
		if (source != null && (source.unique || (character != null && character.nickname != string.Empty)) && source == target)
			section = ResolveUniqueSourceName(source, sourceAgentName);
		else
			section = ResolveSourceName(source, sourceAgentName);
		
		// Empty sections are skipped, and sections after the first are each prefixed with one
		// space.
		if (section != string.Empty)
			msg += section;

		// verb and preposition
		section = ResolveVerbPhrase(source, verb, sourceAgentName);
		if (section != string.Empty)
			msg += ' ' + section;

		// object of the verb and preposition (possible unique noun)
		section = ResolveTargetName(source, target, sourceAgentName, targetAgentName);
		if (section != string.Empty)
			msg += ' ' + section;

		msg += puncuation;
		msg = Capitalize(msg);

		return msg;
	}

	public static string ResolveSourceName(Entity entity, string agentName = "")
	{
		string namePrefix = ResolveNamePrefix(entity, agentName);
		string name = ResolveName(entity, agentName);

		string result = namePrefix;
		if (namePrefix != string.Empty)
			result += ' ';
		result += name;
		
		return result;
	}

	protected static string ResolveUniqueSourceName(Entity entity, string agentName)
	{
		string namePrefix = ResolveNamePrefix(entity, agentName);
		string name = ResolveUniqueName(entity, agentName);
		
		string result = namePrefix;
		if (namePrefix != string.Empty)
			result += ' ';
		result += name;

		return result;
	}

	public static string ResolveTargetName(Entity source, Entity target, string sourceAgentName = "", string targetAgentName = "")
	{
		// Reflexive only when both are the same object and neither has an agent name; a player
		// source with agent "sword" hitting the player falls through and gives "your sword hits
		// you".
		if (source != null && target != null && object.ReferenceEquals(source, target) && sourceAgentName == string.Empty && targetAgentName == string.Empty)
		{
			// the target is reflexive
			if (target is Player)
				return "yourself";
			else if (target.gender == Gender.Female)
				return "herself";
			else if (target.gender == Gender.Male)
				return "himself";
			else
				return "itself";
		}
		else
		{
			// the target is not reflexive
			return ResolveSourceName(target, targetAgentName);
		}
	}

	/// <summary>
	/// With an agent, returns a possessive: "your X" for the player, only an apostrophe for names
	/// ending in "s" ("goblins' axe"), otherwise "'s". A null entity with an agent returns the
	/// agent alone; with neither, an empty string.
	/// </summary>
	public static string ResolveName(Entity entity, string agentName = "")
	{
		if (entity != null)
		{
			if (agentName != string.Empty)
			{
				if (entity is Player)
					return "your " + agentName;
				else
				{
					if (entity.messageName.EndsWith("s"))
						return entity.messageName + "' " + agentName;
					else
						return entity.messageName + "'s " + agentName;
				}
			}
			else
			{
				if (entity is Player)
					return "you";
				else
					return entity.messageName;
			}
		}
		else if (agentName != string.Empty)
			return agentName;
		
		return string.Empty;
	}

	/// <summary>
	/// A name whose first character already equals its uppercase form counts as proper and gets no
	/// article, as does the player; names starting with a digit pass that test too. Player-faction
	/// entities get "your", all others "the".
	/// </summary>
	public static string ResolveNamePrefix(Entity entity, string agentName)
	{
		if (entity != null)
		{
			// no prefix is required for the player or if the entity name is already proper
			string firstLetterLowerCase = entity.messageName.ToUpper();
			if (entity is Player || entity.messageName.Substring(0, 1) == firstLetterLowerCase.Substring(0, 1))
				return string.Empty;

			if (entity.faction != Faction.NonCombatant)
			{
				if (entity.faction == Faction.Player)
					return "your";
				else
					return "the";
			}
			else
				return "the";
		}
		else if (agentName != string.Empty)
			return "the";
		
		return string.Empty;
	}

	/// <summary>
	/// Like ResolveName, except that a unique or nicknamed non-player names its agent with a gender
	/// pronoun, so a male gives "his sword".
	/// </summary>
	public static string ResolveUniqueName(Entity entity, string agentName)
	{
		if (entity != null)
		{
			if (agentName != string.Empty)
			{
				if (entity is Player)
					return "your " + agentName;
				else
				{
					Character character = entity as Character;
					if (entity.unique || (character != null && character.nickname != string.Empty))
					{
						if (entity.gender == Gender.Male)
							return "his " + agentName;
						else if (entity.gender == Gender.Female)
							return "her " + agentName;
						else
							return "its " + agentName;
					}
					else
					{
						if (entity.messageName.EndsWith("s"))
							return entity.messageName + "' " + agentName;
						else
							return entity.messageName + "'s " + agentName;
					}
				}
			}
			else
			{
				if (entity is Player)
					return "you";
				else
					return entity.messageName;
			}
		}
		else if (agentName != string.Empty)
			return agentName;
		
		return string.Empty;
	}

	// helper function to ResolveVerbPhrase
	private static string ResolveVerb(Entity entity, string verb, string agentName)
	{
		// modal verbs
		if (verb == "will")
			return "will";
		else if (verb == "can")
			return "can";
		
		// other verbs
		if (entity is Player && agentName == string.Empty)
			return verb;
		else
		{
			// Third-person forms: "are" becomes "is", "have" becomes "has", a vowel plus y adds
			// "s" ("plays"), another y becomes "ies" ("flies"), endings s, h and o add "es"
			// ("goes"), and anything else adds "s".
			if (verb == "are")
				return "is";
			else if (verb == "have")
				return "has";
			else if (verb.EndsWith("y"))
			{
				if (verb.EndsWith("ay") || verb.EndsWith("ey") || verb.EndsWith("iy") || verb.EndsWith("oy") || verb.EndsWith("uy"))
					return verb + "s";
				else
					return verb.Substring(0, verb.Length-1) + "ies";
			}
			else if (verb.EndsWith("s") || verb.EndsWith("h") || verb.EndsWith("o"))
				return verb + "es";
			else
				return verb + "s";
		}
	}

	/// <summary>
	/// Only the first word is conjugated; the space or comma is dropped and the rest appended after
	/// one space, so "hit at" becomes "hits at". A separator at index 0, or none at all, conjugates
	/// the whole string.
	/// </summary>
	public static string ResolveVerbPhrase(Entity entity, string verb, string agentName)
	{
		int countSpacesInVerb = verb.IndexOfAny(new char[] {' ', ','});
		if (countSpacesInVerb > 0)
		{
			string subVerb = verb.Substring(0, countSpacesInVerb);
			string suffix = verb.Substring(countSpacesInVerb + 1);
			return ResolveVerb(entity, subVerb, agentName) + ' ' + suffix;
		}
		else
			return ResolveVerb(entity, verb, agentName);
	}

	/// <summary>
	/// Breaks at the last space at or before index lineLength and drops that space, or cuts hard at
	/// lineLength when there is none. With lineLength 10, "the quick brown fox" breaks at index 9
	/// into "the quick" and "brown fox".
	/// </summary>
	public static List<string> WordWrap(string baseString, int lineLength)
	{
		List<string> result = new List<string>(1);

		// base case: line length is less than or equal to the maximum length
		if (baseString.Length <= lineLength)
		{
			result.Add(baseString);
			return result;
		}
		else // elements of recursive case
		{
			while (baseString.Length > lineLength)
			{
				int spaceIndex = baseString.LastIndexOf(' ', lineLength);
				if (spaceIndex != -1)
				{
					result.Add(baseString.Substring(0, spaceIndex));
					baseString = baseString.Remove(0, spaceIndex + 1);
				}
				else
				{
					result.Add(baseString.Substring(0, lineLength));
					baseString = baseString.Remove(0, lineLength);
				}
			}

			result.Add(baseString);

			return result;
		}
	}
}
