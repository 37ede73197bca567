using UnityEngine;
using System.Collections.Generic;
using System;
using System.Xml;

[AddComponentMenu("Entity/Components/Captureables/Assist Captureable")]
public class AssistCaptureable : Captureable {
	protected override CaptureValidityResult _valid {
		get {
			// The check matches by messageName, so any living character of the target type keeps
			// the link possible, not only the one chosen at Begin.
			foreach(Character c in Demon.activeLevel.characters) {
				if(c.messageName == m_targetType.messageName) {
					return CaptureValidityResult.NoProblem;
				}
			}
			return CaptureValidityResult.NoLongerPossible;
		}
	}

	// Runtime method -- Called when this creature is selected.
	public override void _Begin() {
		// The timer restarts on every Begin.
		m_ticks = 0;

		// The first matching character becomes the kill target.
		foreach(Character c in Demon.activeLevel.characters) {
			if(c.messageName == m_targetType.messageName) {
				m_actualTarget = c;
				break;
			}
		}

		// The creature joins the player and is ordered to kill the target before the null check,
		// so a missing target still ends the link as a failure.
		AiController.DisposeLeader(Demon.activeLevel.characters, entity);
		entity.faction = Faction.Player;
		entity.aiController.leader = Demon.player;
		entity.aiController.killOrderTarget = m_actualTarget;
		if(m_actualTarget == null) {
			End(false);
			return;
		}

		// The target is healed so the player cannot have pre-damaged it before starting.
		if(!m_actualTarget.FullyHealed(false, false)) {
			MessageLog.AddMessage(GrammarUtility.CreateActionMessage(m_actualTarget, null, "shake off previously taken damage", ".", string.Empty, string.Empty), MessageColor.Caution, false);
			m_actualTarget.FullyHeal();
		}
	}

	public override void _End(bool successful) {
		m_ticks = 0;
		entity.aiController.SetMode(AiController.AiMode.Normal);
	}

	// Runtime method -- Called when the player attempts to use an ability.
	public override CaptureAbilityEvaluationResult _EvaluateAbilityUse(ActiveAbility ability, Entity source, IVector2 targetPosition, LinkedList<Entity> targetEntities) {
		// Player-side hostile abilities on the creature itself fail the link unless the ability is
		// always safe or has reaction triggers.
		if(source.faction == Faction.Player && ability.hostile && !ability.alwaysSafe && ability.reactionTriggers.Count == 0 && targetEntities.Contains(entity)) {
			return CaptureAbilityEvaluationResult.CertainViolation;
		}
		// Damaging the target with anyone but the creature fails the link, because the creature
		// must land the kill.
		if(source.faction == Faction.Player && source != entity && ability.damaging && ability.reactionTriggers.Count == 0 && targetEntities.Contains(m_actualTarget)) {
			return CaptureAbilityEvaluationResult.CertainViolation;
		}
		return CaptureAbilityEvaluationResult.NoProblem;
	}

	// Runtime method -- Used to gather failure strings for display when this demon is selected.
	protected override LinkedList<string> GetFailureStrings() {
		LinkedList<string> failureList = new LinkedList<string>();
		// Ticks are shown as turns rounding up, assuming 10 ticks per turn; e.g. 200-13=187 ticks
		// left shows (187+9)/10=19.
		failureList.AddLast(k_newStringHeader + ((m_ticksAllowed - m_ticks + 9) / 10).ToString() + " turn(s) elapse.");
		failureList.AddLast(" - Use a hostile ability on " + GrammarUtility.ResolveSourceName(entity, string.Empty) + ".");
		failureList.AddLast(" - Use a damaging ability on " + GrammarUtility.ResolveSourceName(m_targetType, string.Empty) + ".");
		return failureList;
	}

	// Runtime method -- Used to gather note strings for display when this demon is selected.
	protected override LinkedList<string> GetNotesStrings() {
		LinkedList<string> notesList = new LinkedList<string>();
		notesList.AddLast(k_newStringHeader + GrammarUtility.Capitalize(GrammarUtility.ResolveSourceName(m_targetType, string.Empty)) + " fully heals when link is initiated.");
		return notesList;
	}

	// Runtime method -- Used to gather success strings for display when this demon is selected.
	protected override LinkedList<string> GetSuccessStrings() {
		LinkedList<string> successList = new LinkedList<string>();
		successList.AddLast(" - Let " + GrammarUtility.Capitalize(GrammarUtility.ResolveSourceName(entity, string.Empty)) + " kill " + GrammarUtility.ResolveSourceName(m_targetType, string.Empty) + "!");
		return successList;
	}

	// Runtime method -- Restore from disk.
	public override void LoadFromXmlNode(XmlNode node) {
		foreach(XmlNode child in node.ChildNodes) {
			switch(child.Name) {
				case "actualTargetUid":
					m_actualTargetUid = Convert.ToInt32(child.InnerText);
					break;
				case "ticks":
					m_ticks = Convert.ToInt32(child.InnerText);
					break;
			}
		}
	}

	// Runtime method -- Called when the player uses an ability in this creature's presence.
	public override void _ProcessAbilityUse(ActiveAbility ability, Entity source, IVector2 targetPosition, LinkedList<Entity> targetEntities) {
		if(EvaluateAbilityUse(ability, source, targetPosition, targetEntities) != CaptureAbilityEvaluationResult.NoProblem) {
			End(false);
		}
	}

	// Runtime method -- Called when a tick elapses and checks if this was done too long since selecting this demon.
	public override void ProcessTick() {
		++m_ticks;
		// With the default of 200, the link fails on the 200th tick after Begin.
		if(m_ticks >= m_ticksAllowed) {
			MessageLog.AddMessage(GrammarUtility.CreateActionMessage(Demon.player, null, "have run out of time", "!", string.Empty, string.Empty), MessageColor.Warning, false);
			End(false);
		}
	}

	public override void ReactTo(ReactionType reactionType, Entity source, Entity target) {
		if(inProgress) {
			// Only a non-player-faction death of the chosen target counts as success.
			if(reactionType == ReactionType.OtherDeath && target == m_actualTarget && target.faction != Faction.Player) {
				MessageLog.AddMessage(GrammarUtility.CreateActionMessage(entity, null, "seem pleased", ".", string.Empty, string.Empty), MessageColor.Good, false);
				End(true);
			}
		}
	}

	// Runtime method -- Called on game boot after a save file has been loaded.
	public override void Relink(Dictionary<int, Entity> linkData) {
		// A missing uid, including -1 when no target was saved, leaves m_actualTarget unchanged.
		if(linkData.ContainsKey(m_actualTargetUid)) {
			m_actualTarget = linkData[m_actualTargetUid] as Character;
		}
	}

	// Runtime method -- Save to disk.
	public override XmlNode SaveToXmlNode(XmlDocument document) {
		// Only the tick count and target uid are saved; m_targetType comes from the serialized
		// prefab.
		XmlNode currentNode = document.CreateElement("Captureable");
		XmlUtility.AddInnerTextNode(currentNode, "ticks", m_ticks.ToString());

		if(m_actualTarget != null && m_actualTarget.uid != -1) {
			XmlUtility.AddInnerTextNode(currentNode, "actualTargetUid", m_actualTarget.uid.ToString());
		}

		return currentNode;
	}

	[SerializeField]
	protected Character m_targetType;
	protected Character m_actualTarget;
	protected int m_ticks;

	[SerializeField]
	protected int m_ticksAllowed = 200;

	protected int m_actualTargetUid = -1;
}
