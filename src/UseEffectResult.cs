/*
 * Applies one effect, from a source and ability, to each stored target in order, then queues a
 * clean-up result; all of it happens in one Process call.
 */
using UnityEngine;
using System.Collections.Generic;

public class UseEffectResult : Result {
	/// <summary>
	/// The single-target form keeps the default attenuation of 100.
	/// </summary>
	public UseEffectResult(Effect effect, Entity source, ActiveAbility sourceAbility, Entity target, IVector2 targetPosition, int parameter) {
		m_effect = effect;
		m_source = source;
		m_sourceAbility = sourceAbility;
		m_targets.AddLast(target);
		m_targetPosition = targetPosition;
		m_parameter = parameter;
	}
	
	public UseEffectResult(Effect effect, Entity source, ActiveAbility sourceAbility, LinkedList<Entity> targets, IVector2 targetPosition, int attenuation, int parameter) {
		m_effect = effect;
		m_source = source;
		m_sourceAbility = sourceAbility;
		// Keeps the caller's list reference, so changes the caller makes to that list before
		// processing are seen here.
		m_targets = targets;
		m_targetPosition = targetPosition;
		m_attenuation = attenuation;
		m_parameter = parameter;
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
		foreach(Entity target in m_targets) {
			m_effect.Process(m_source, m_sourceAbility, target, m_targetPosition, m_attenuation, m_parameter);
		}
		
		// A CleanUpResult is queued after every processing, even with no targets.
		Demon.QueueResult(new CleanUpResult());
		return true;
	}
	
	private Effect m_effect;
	protected Entity m_source;
	private ActiveAbility m_sourceAbility;
	private LinkedList<Entity> m_targets = new LinkedList<Entity>();
	private IVector2 m_targetPosition = new IVector2(-1, -1);
	private int m_attenuation = 100;
	private int m_parameter = -1;
}
