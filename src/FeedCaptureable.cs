/*
 * Runs a timed capture attempt in which the captured entity must see a set number of other
 * non-player characters die before the tick limit runs out. _Begin applies the chosen feed mode
 * (hostile, neutral follower or player-faction follower). For a heroic pair it also grants Heroism
 * and unsummons the player's allies, and _End undoes the follow mode and the heroic effects.
 * ProcessTick counts toward failure, ReactTo counts qualifying deaths toward success, and
 * _ProcessAbilityUse fails the attempt when a player-faction hostile ability hits the entity. Only
 * the kill and tick counters are saved to and loaded from XML, and both are reset on begin and
 * end.
 */
using System.Collections.Generic;
using System.Xml;
using UnityEngine;

[AddComponentMenu("Entity/Components/Captureables/Feed Captureable")]
public class FeedCaptureable : Captureable
{
	protected enum FeedType
	{
		Hostile,
		NeutralFollow,
		FriendlyFollow
	}

	protected enum HeroicPairType
	{
		None,
		HeroicSummoner,
		HeroicDemon
	}

	[SerializeField] protected FeedType m_feedType;
	[SerializeField] protected HeroicPairType m_heroicPairType;
	/// <summary>
	/// Number of qualifying deaths needed; ReactTo ends the attempt successfully once m_kills
	/// reaches it.
	/// </summary>
	[SerializeField] protected int m_killsRequired = 1;
	/// <summary>
	/// Tick budget; ProcessTick fails the attempt when m_ticks reaches it, and the failure text
	/// shows what remains as turns of ten ticks.
	/// </summary>
	[SerializeField] protected int m_ticksAllowed = 200;
	protected int m_kills;
	protected int m_ticks;

	public override bool canLeaveLevel
	{
		get
		{
			// Hostile is the enum's zero value, so only the two follow modes allow leaving the
			// level.
			if (m_feedType != 0)
			{
				return true;
			}
			return false;
		}
	}

	public override bool forbidSummoning
	{
		get
		{
			// Any heroic pairing forbids summoning, matching _Begin, which unsummons every active
			// ally for those pairings.
			return m_heroicPairType != 0;
		}
	}

	public override void _Begin()
	{
		m_kills = 0;
		m_ticks = 0;
		// DisposeLeader runs before the faction and AI changes. NeutralFollow makes the entity
		// non-combatant and sets it to follow the player, while FriendlyFollow puts it in the
		// player faction and sets the player as leader without changing the AI mode.
		if (m_feedType == FeedType.NeutralFollow)
		{
			AiController.DisposeLeader(Demon.activeLevel.characters, entity);
			entity.faction = Faction.NonCombatant;
			entity.aiController.SetMode(AiController.AiMode.FollowTarget, Demon.player);
		}
		else if (m_feedType == FeedType.FriendlyFollow)
		{
			AiController.DisposeLeader(Demon.activeLevel.characters, entity);
			entity.faction = Faction.Player;
			entity.aiController.leader = Demon.player;
		}
		if (m_heroicPairType != 0)
		{
			// HeroicSummoner enchants the player with Heroism and HeroicDemon enchants the entity
			// itself; _End removes it from the same target.
			if (m_heroicPairType == HeroicPairType.HeroicSummoner)
			{
				Demon.InterruptResult(new EnchantResult(entity, Demon.player, -1, EnchantmentType.Heroism));
			}
			if (m_heroicPairType == HeroicPairType.HeroicDemon)
			{
				Demon.InterruptResult(new EnchantResult(entity, entity, -1, EnchantmentType.Heroism));
			}
			// Every active ally of the player gets an unsummon result queued through
			// InterruptResult.
			List<Character>.Enumerator enumerator = Demon.player.actives.GetEnumerator();
			while (enumerator.MoveNext())
			{
				Character current = enumerator.Current;
				Demon.InterruptResult(new UnsummonResult(Demon.player, Demon.player, current));
			}
		}
	}

	public override void _End(bool successful)
	{
		m_kills = 0;
		m_ticks = 0;
		// Only the follow modes changed the AI mode in _Begin, so only they are set back to
		// Normal.
		if (m_feedType == FeedType.NeutralFollow || m_feedType == FeedType.FriendlyFollow)
		{
			entity.aiController.SetMode(AiController.AiMode.Normal);
		}
		if (m_heroicPairType != 0)
		{
			// On the end of a heroic pairing, successful or not, the player loses bad enchantments
			// if enchantable, gains 2000 energy, and a clean-up result is queued before Heroism is
			// removed.
			if (Demon.player.enchantable != null)
			{
				Demon.player.enchantable.RemoveAllBadEnchantments();
			}
			Demon.InterruptResult(new GiveEnergyResult(Demon.player, Demon.player, 2000));
			Demon.InterruptResult(new CleanUpResult());
			if (m_heroicPairType == HeroicPairType.HeroicDemon)
			{
				Demon.InterruptResult(new DisenchantResult(entity, entity, EnchantmentType.Heroism));
			}
			if (m_heroicPairType == HeroicPairType.HeroicSummoner)
			{
				Demon.InterruptResult(new DisenchantResult(entity, Demon.player, EnchantmentType.Heroism));
			}
		}
	}

	public override CaptureAbilityEvaluationResult _EvaluateAbilityUse(ActiveAbility ability, Entity source, IVector2 targetPosition, LinkedList<Entity> targetEntities)
	{
		// A violation needs a player-faction source, a hostile ability, no reaction triggers and
		// the entity among the targets. The ability must also either not be marked alwaysSafe or
		// be used in Hostile feed mode. So in the follow modes an alwaysSafe hostile ability is
		// allowed, while in Hostile mode it still counts.
		if (source.faction == Faction.Player && ability.hostile && (!ability.alwaysSafe || m_feedType == FeedType.Hostile) && ability.reactionTriggers.Count == 0 && targetEntities.Contains(entity))
		{
			return CaptureAbilityEvaluationResult.CertainViolation;
		}
		return CaptureAbilityEvaluationResult.NoProblem;
	}

	protected override LinkedList<string> GetFailureStrings()
	{
		LinkedList<string> linkedList = new LinkedList<string>();
		if (m_heroicPairType == HeroicPairType.None)
		{
			// Remaining ticks are shown as turns rounded up: with 200 allowed and 195 used, (5 +
			// 9) / 10 = 1 turn; with none used, 209 / 10 = 20 turns.
			linkedList.AddLast(k_newStringHeader + ((m_ticksAllowed - m_ticks + 9) / 10) + " turn(s) elapse.");
		}
		else
		{
			linkedList.AddLast(k_newStringHeader + ((m_ticksAllowed - m_ticks + 9) / 10) + " turn(s) elapse or you summon an ally.");
		}
		linkedList.AddLast(" - Use a hostile ability on " + GrammarUtility.ResolveSourceName(entity) + ".");
		return linkedList;
	}

	protected override LinkedList<string> GetNotesStrings()
	{
		LinkedList<string> linkedList = new LinkedList<string>();
		// FriendlyFollow adds no feed-mode note.
		switch (m_feedType)
		{
		case FeedType.Hostile:
			linkedList.AddLast(" - Target remains hostile.");
			break;
		case FeedType.NeutralFollow:
			linkedList.AddLast(" - Target turns neutral and follows you.");
			break;
		}
		if (m_heroicPairType != 0)
		{
			if (m_heroicPairType == HeroicPairType.HeroicSummoner)
			{
				linkedList.AddLast(" - You gain Heroism during the link.");
			}
			if (m_heroicPairType == HeroicPairType.HeroicDemon)
			{
				linkedList.AddLast(k_newStringHeader + GrammarUtility.Capitalize(GrammarUtility.ResolveSourceName(entity)) + " gains Heroism during the link.");
			}
			linkedList.AddLast(" - Allies are unsummoned when link is initiated.");
		}
		if (canLeaveLevel)
		{
			linkedList.AddLast(" - Can use portals during the link attempt.");
		}
		linkedList.AddLast(" - Nearest enemy will be shown on your map.");
		return linkedList;
	}

	protected override LinkedList<string> GetSuccessStrings()
	{
		LinkedList<string> linkedList = new LinkedList<string>();
		if (m_feedType != FeedType.FriendlyFollow)
		{
			// The remaining count picks plural or singular text: with 3 required and 1 done it
			// reads "Defeat 2 other enemies!", and with 2 done it reads "Defeat 1 other enemy!".
			if (m_killsRequired - m_kills > 1)
			{
				linkedList.AddLast(" - Defeat " + (m_killsRequired - m_kills) + " other enemies!");
			}
			else
			{
				linkedList.AddLast(" - Defeat " + (m_killsRequired - m_kills) + " other enemy!");
			}
		}
		else if (m_killsRequired - m_kills > 1)
		{
			linkedList.AddLast(" - Working together, defeat " + (m_killsRequired - m_kills) + " other enemies!");
		}
		else
		{
			linkedList.AddLast(" - Working together, defeat " + (m_killsRequired - m_kills) + " other enemy!");
		}
		return linkedList;
	}

	public override void LoadFromXmlNode(XmlNode node)
	{
		// Only "kills" and "ticks" children are read; other names are ignored, and Convert.ToInt32
		// throws on non-numeric text.
		foreach (XmlNode childNode in node.ChildNodes)
		{
			switch (childNode.Name)
			{
			case "kills":
				m_kills = System.Convert.ToInt32(childNode.InnerText);
				break;
			case "ticks":
				m_ticks = System.Convert.ToInt32(childNode.InnerText);
				break;
			}
		}
	}

	public override void _ProcessAbilityUse(ActiveAbility ability, Entity source, IVector2 targetPosition, LinkedList<Entity> targetEntities)
	{
		// Any non-zero evaluation result ends the attempt as a failure.
		if (EvaluateAbilityUse(ability, source, targetPosition, targetEntities) != 0)
		{
			End(false);
		}
	}

	public override void ProcessTick()
	{
		// Incremented before the check, so with 200 allowed the 200th tick fails the attempt.
		m_ticks++;
		if (m_ticks >= m_ticksAllowed)
		{
			MessageLog.AddMessage(GrammarUtility.CreateActionMessage(Demon.player, null, "have run out of time", "!"), MessageColor.Warning);
			End(false);
		}
	}

	public override void ReactTo(ReactionType reactionType, Entity source, Entity target)
	{
		// A death counts only while the attempt is in progress, and only when the dead target is
		// neither this entity nor player-faction. Each such death logs a message and raises
		// m_kills.
		if (inProgress && reactionType == ReactionType.OtherDeath && target != entity && target.faction != Faction.Player)
		{
			MessageLog.AddMessage(GrammarUtility.CreateActionMessage(entity, null, "seem pleased", "."), MessageColor.Good);
			m_kills++;
			if (m_kills >= m_killsRequired)
			{
				End(true);
			}
		}
	}

	public override XmlNode SaveToXmlNode(XmlDocument document)
	{
		// Writes the same two child names that LoadFromXmlNode reads.
		XmlNode xmlNode = document.CreateElement("Captureable");
		XmlUtility.AddInnerTextNode(xmlNode, "kills", m_kills.ToString());
		XmlUtility.AddInnerTextNode(xmlNode, "ticks", m_ticks.ToString());
		return xmlNode;
	}
}
