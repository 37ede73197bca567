/*
 * Deferred use of an active ability by a source, aimed at a position or an entity, with an
 * optional parameter and consumable item; it finishes in one Process call.
 */
using UnityEngine;

public class UseAbilityResult : Result {
	public UseAbilityResult(ActiveAbility ability, Entity source, IVector2 targetPosition, int parameter = -1, Consumable sourceItem = null) {
		m_ability = ability;
		m_source = source;
		m_targetPosition = targetPosition;
		m_targetEntity = null;
		m_parameter = parameter;
		m_sourceItem = sourceItem;
	}
	
	/// <summary>
	/// Stores (-1, -1) as the position; Process uses the entity's position at processing time
	/// instead, so a target that moved is still followed.
	/// </summary>
	public UseAbilityResult(ActiveAbility ability, Entity source, Entity targetEntity, int parameter = -1, Consumable sourceItem = null) {
		m_ability = ability;
		m_source = source;
		m_targetPosition = new IVector2(-1, -1);
		m_targetEntity = targetEntity;
		m_parameter = parameter;
		m_sourceItem = sourceItem;
	}
	
	public override bool forceNextFrame {
		get { return false; }
	}
	public override bool heavy {
		get { return true; }
	}
	public override bool requiresPlayerInput {
		get { return false; }
	}
	
	public override bool Process() {
		IVector2 targetPos = m_targetPosition;
		
		if(m_targetEntity != null) {
			targetPos = m_targetEntity.position;
		}
		
		// CanUse is checked again when processed, with false as its last argument. If the check
		// fails nothing is used, but the result still reports done.
		if(m_ability.CanUse(m_source, targetPos, m_parameter, false)) {
			m_ability.Use(m_source, targetPos, m_parameter, m_sourceItem);
		}
		
		return true;
	}
	
	private ActiveAbility m_ability;
	protected Entity m_source;
	private Entity m_targetEntity;
	private IVector2 m_targetPosition = new IVector2(-1, -1);
	private Consumable m_sourceItem = null;
	private int m_parameter = -1;
}
