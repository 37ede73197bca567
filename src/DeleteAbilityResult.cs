/*
 * Removes one ability from a character after logging the deletion with an acknowledged message,
 * and refreshes the hotkey bar when the character is the Player.
 */
using UnityEngine;

public class DeleteAbilityResult : Result
{
	protected Entity m_source;

	protected Character m_target;

	protected Ability m_targetAbility;

	public override bool forceNextFrame => false;

	public override bool heavy => false;

	public override bool requiresPlayerInput => false;

	public DeleteAbilityResult(Entity source, Character target, Ability ability)
	{
		m_source = source;
		m_target = target;
		m_targetAbility = ability;
	}

	public override bool Process()
	{
		// The ability's name is read for the message before the ability is removed.
		MessageLog.AddMessageAndAcknowledge(GrammarUtility.CreateActionMessage(m_source, m_target, "delete " + m_targetAbility.name + " from", "!"), MessageColor.Caution, forceMorePrompt: false);
		m_target.abilitySet.RemoveAbility(m_targetAbility);
		if (m_target is Player)
		{
			Demon.playerHotkeyBar.UpdateWithAbilitySet(m_target.abilitySet);
		}
		return true;
	}
}
