/*
 * Runs a timed capture attempt that succeeds when one specific character dies; that character is
 * matched by message name against m_targetType. _valid and _Begin use the same test, which skips
 * characters held in the player's stable. _Begin stores the first match, fully heals it, can make
 * it heroic, and applies the chosen feed mode to the captured entity. ProcessTick fails the
 * attempt at the tick limit, ReactTo succeeds it when the chosen target dies, and
 * _EvaluateAbilityUse can forbid hostile abilities on the entity and movement away from the
 * target. Saving keeps the tick count and the target's uid, which Relink turns back into
 * m_actualTarget after loading.
 */
using System.Collections.Generic;
using System.Xml;
using UnityEngine;

[AddComponentMenu("Entity/Components/Captureables/Feed Specific Captureable")]
public class FeedSpecificCaptureable : Captureable
{
	protected enum FeedSpecificType
	{
		Hostile,
		NeutralFollow,
		FriendlyFollow
	}

	[SerializeField] protected FeedSpecificType m_feedSpecificType;
	/// <summary>
	/// Template whose messageName selects which level character becomes the target; its name also
	/// fills the UI text.
	/// </summary>
	[SerializeField] protected Character m_targetType;
	[SerializeField] protected bool m_forbidFleeing;
	[SerializeField] protected bool m_targetBecomesHeroic;
	[SerializeField] protected int m_ticksAllowed = 200;
	/// <summary>
	/// The chosen level character, set by _Begin or restored by Relink from m_actualTargetUid.
	/// </summary>
	protected Character m_actualTarget;
	/// <summary>
	/// Stays -1 until a saved uid is loaded; Relink changes nothing if the uid is not in the link
	/// data.
	/// </summary>
	protected int m_actualTargetUid = -1;
	protected int m_ticks;

	protected override CaptureValidityResult _valid
	{
		get
		{
			// Reports no problem as soon as any level character has the template's message name
			// and is not in the player's stable.
			foreach (Character character in Demon.activeLevel.characters)
			{
				if (character.messageName == m_targetType.messageName && !Demon.player.StableContains(character))
				{
					return CaptureValidityResult.NoProblem;
				}
			}
			return CaptureValidityResult.NoLongerPossible;
		}
	}

	public override void _Begin()
	{
		m_ticks = 0;
		// Picks the first character with a matching name that the _valid check would also accept.
		foreach (Character character in Demon.activeLevel.characters)
		{
			if (character.messageName == m_targetType.messageName && !Demon.player.StableContains(character))
			{
				m_actualTarget = character;
				break;
			}
		}
		// The feed mode is applied before the null check below, so when no target is found
		// End(false) runs after these changes and _End resets the follow AI.
		if (m_feedSpecificType == FeedSpecificType.NeutralFollow)
		{
			AiController.DisposeLeader(Demon.activeLevel.characters, entity);
			entity.faction = Faction.NonCombatant;
			entity.aiController.SetMode(AiController.AiMode.FollowTarget, Demon.player);
		}
		else if (m_feedSpecificType == FeedSpecificType.FriendlyFollow)
		{
			AiController.DisposeLeader(Demon.activeLevel.characters, entity);
			entity.faction = Faction.Player;
			entity.aiController.leader = Demon.player;
		}
		if (m_actualTarget == null)
		{
			End(false);
			return;
		}
		// The chosen target starts at full health; the message is logged only when healing was
		// needed.
		if (!m_actualTarget.FullyHealed())
		{
			MessageLog.AddMessage(GrammarUtility.CreateActionMessage(m_actualTarget, null, "shake off previously taken damage", "."), MessageColor.Caution);
			m_actualTarget.FullyHeal();
		}
		if (m_targetBecomesHeroic)
		{
			Demon.InterruptResult(new EnchantResult(m_actualTarget, m_actualTarget, -1, EnchantmentType.Heroism));
		}
	}

	public override void _End(bool successful)
	{
		m_ticks = 0;
		if (m_feedSpecificType == FeedSpecificType.NeutralFollow || m_feedSpecificType == FeedSpecificType.FriendlyFollow)
		{
			entity.aiController.SetMode(AiController.AiMode.Normal);
		}
	}

	public override CaptureAbilityEvaluationResult _EvaluateAbilityUse(ActiveAbility ability, Entity source, IVector2 targetPosition, LinkedList<Entity> targetEntities)
	{
		if (source.faction == Faction.Player && ability.hostile && (!ability.alwaysSafe || m_feedSpecificType == FeedSpecificType.Hostile) && ability.reactionTriggers.Count == 0 && targetEntities.Contains(entity))
		{
			return CaptureAbilityEvaluationResult.CertainViolation;
		}
		// With fleeing forbidden, a player movement ability fails when its destination is farther
		// by walk distance from the target than the player's current position. Standing 3 steps
		// away and moving to a cell 5 steps away is a violation; moving to a cell 3 or fewer steps
		// away is allowed.
		if (m_forbidFleeing && source == Demon.player && ability.movement && GridUtility.GetWalkDistanceTo(Demon.player.position, m_actualTarget.position) < GridUtility.GetWalkDistanceTo(targetPosition, m_actualTarget.position))
		{
			return CaptureAbilityEvaluationResult.CertainViolation;
		}
		return CaptureAbilityEvaluationResult.NoProblem;
	}

	protected override LinkedList<string> GetFailureStrings()
	{
		LinkedList<string> linkedList = new LinkedList<string>();
		// Remaining ticks round up to whole turns: 15 ticks left give (15 + 9) / 10 = 2 turns.
		linkedList.AddLast(k_newStringHeader + ((m_ticksAllowed - m_ticks + 9) / 10) + " turn(s) elapse.");
		linkedList.AddLast(" - Use a hostile ability on " + GrammarUtility.ResolveSourceName(entity) + ".");
		if (m_forbidFleeing)
		{
			linkedList.AddLast(" - Move away from " + GrammarUtility.ResolveSourceName(m_targetType) + ".");
		}
		return linkedList;
	}

	protected override LinkedList<string> GetNotesStrings()
	{
		LinkedList<string> linkedList = new LinkedList<string>();
		if (m_targetBecomesHeroic)
		{
			// Notes name the template rather than m_actualTarget, so they can be built before a
			// target is chosen.
			linkedList.AddLast(k_newStringHeader + GrammarUtility.Capitalize(GrammarUtility.ResolveSourceName(m_targetType)) + " gains Heroism.");
		}
		linkedList.AddLast(k_newStringHeader + GrammarUtility.Capitalize(GrammarUtility.ResolveSourceName(m_targetType)) + " fully heals when link is initiated.");
		switch (m_feedSpecificType)
		{
		case FeedSpecificType.Hostile:
			linkedList.AddLast(k_newStringHeader + GrammarUtility.Capitalize(GrammarUtility.ResolveSourceName(entity)) + " remains hostile.");
			break;
		case FeedSpecificType.NeutralFollow:
			linkedList.AddLast(k_newStringHeader + GrammarUtility.Capitalize(GrammarUtility.ResolveSourceName(entity)) + " turns neutral and follows you.");
			break;
		}
		return linkedList;
	}

	protected override LinkedList<string> GetSuccessStrings()
	{
		LinkedList<string> linkedList = new LinkedList<string>();
		linkedList.AddLast(" - Working together, defeat " + GrammarUtility.ResolveSourceName(m_targetType) + "!");
		return linkedList;
	}

	public override void LoadFromXmlNode(XmlNode node)
	{
		foreach (XmlNode childNode in node.ChildNodes)
		{
			switch (childNode.Name)
			{
			// Only the uid is read here; m_actualTarget stays unset until Relink maps the uid back
			// to an entity.
			case "actualTargetUid":
				m_actualTargetUid = System.Convert.ToInt32(childNode.InnerText);
				break;
			case "ticks":
				m_ticks = System.Convert.ToInt32(childNode.InnerText);
				break;
			}
		}
	}

	public override void _ProcessAbilityUse(ActiveAbility ability, Entity source, IVector2 targetPosition, LinkedList<Entity> targetEntities)
	{
		if (EvaluateAbilityUse(ability, source, targetPosition, targetEntities) != 0)
		{
			End(false);
		}
	}

	public override void ProcessTick()
	{
		m_ticks++;
		// Incremented before the check, so with 200 allowed the 200th tick fails the attempt.
		if (m_ticks >= m_ticksAllowed)
		{
			MessageLog.AddMessage(GrammarUtility.CreateActionMessage(Demon.player, null, "have run out of time", "!"), MessageColor.Warning);
			End(false);
		}
	}

	public override void ReactTo(ReactionType reactionType, Entity source, Entity target)
	{
		// Only the death of the chosen target counts, and only if it is not player-faction; one
		// such death ends the attempt successfully.
		if (inProgress && reactionType == ReactionType.OtherDeath && target == m_actualTarget && target.faction != Faction.Player)
		{
			MessageLog.AddMessage(GrammarUtility.CreateActionMessage(entity, null, "seem pleased", "."), MessageColor.Good);
			End(true);
		}
	}

	public override void Relink(Dictionary<int, Entity> linkData)
	{
		if (linkData.ContainsKey(m_actualTargetUid))
		{
			// The as-cast leaves m_actualTarget null if the linked entity is not a Character.
			m_actualTarget = linkData[m_actualTargetUid] as Character;
		}
	}

	public override XmlNode SaveToXmlNode(XmlDocument document)
	{
		XmlNode xmlNode = document.CreateElement("Captureable");
		XmlUtility.AddInnerTextNode(xmlNode, "ticks", m_ticks.ToString());
		// The uid is written only for a target whose uid is not -1; otherwise a later load keeps
		// m_actualTargetUid at -1.
		if (m_actualTarget != null && m_actualTarget.uid != -1)
		{
			XmlUtility.AddInnerTextNode(xmlNode, "actualTargetUid", m_actualTarget.uid.ToString());
		}
		return xmlNode;
	}
}
