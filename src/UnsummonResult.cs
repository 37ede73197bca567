/*
 * Dismisses a summoned character in one Process call. It places an unsummon cloud at the
 * character's position, sets its last used ability to the basic pass, deactivates it through the
 * summoner, interrupts with the cloud effect and logs a message.
 */
using UnityEngine;

public class UnsummonResult : Result {
	public UnsummonResult(Entity source, Summoner targetSummoner, Character target) {
		m_source = source;
		m_targetSummoner = targetSummoner;
		m_target = target;
	}
	
	public override bool forceNextFrame {
		get { return false; }
	}
	public override bool heavy {
		get { return false; }
	}
	public override bool requiresPlayerInput {
		get { return false; }
	}
	
	public override bool Process() {
		Vfx unsummonVfx = CommonVfxSet.Get(CommonVfxId.UnsummonCloud);
		unsummonVfx.position = m_target.position;
		
		if(m_target.abilitySet != null) {
			m_target.abilitySet.lastUsedAbility = CommonAbilitySet.Get(CommonAbilityId.BasicPass);
		}
		
		m_targetSummoner.Deactivate(m_target);
		
		Demon.InterruptResult(new ActivateVfxResult(unsummonVfx));
		
		// A summoner dismissing its own summon, or a friendly source, logs a highlighted message.
		// Any other source logs a caution message with the last flag set.
		if(m_source == m_targetSummoner) {
			MessageLog.AddMessage(GrammarUtility.CreateActionMessage(m_source, m_target, "unsummon", "!", string.Empty, string.Empty), MessageColor.Highlight, false);
		} else if(m_source.GetReaction(m_target) != Reaction.Friendly) {
			MessageLog.AddMessage(GrammarUtility.CreateActionMessage(m_source, m_target, "unsummon", "!", string.Empty, string.Empty), MessageColor.Caution, true);
		} else {
			MessageLog.AddMessage(GrammarUtility.CreateActionMessage(m_source, m_target, "unsummon", "!", string.Empty, string.Empty), MessageColor.Highlight, false);
		}
		
		return true;
	}
	
	protected Entity m_source;
	protected Summoner m_targetSummoner;
	protected Character m_target;
}
