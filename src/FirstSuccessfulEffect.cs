/*
 * Runs a serialized list of child effects in order until one reports Success, which makes a
 * fallback chain. Most category flags are the OR of the non-null children. The exception is
 * restorative, which requires every non-null child to be restorative and is true for an empty
 * list. The AI score is the best child score.
 */
using System.Collections.Generic;
using UnityEngine;

[AddComponentMenu("Effect/First Successful Effect")]
public class FirstSuccessfulEffect : Effect
{
	/// <summary>
	/// Order matters, because Process tries earlier entries first; null entries are skipped in
	/// every member.
	/// </summary>
	[SerializeField]
	private List<Effect> m_effects = new List<Effect>();

	public override bool aggro
	{
		get
		{
			foreach (Effect effect in m_effects)
			{
				if (effect != null && effect.aggro)
				{
					return true;
				}
			}
			return false;
		}
	}

	public override bool buffing
	{
		get
		{
			foreach (Effect effect in m_effects)
			{
				if (effect != null && effect.buffing)
				{
					return true;
				}
			}
			return false;
		}
	}

	public override bool damaging
	{
		get
		{
			foreach (Effect effect in m_effects)
			{
				if (effect != null && effect.damaging)
				{
					return true;
				}
			}
			return false;
		}
	}

	public override bool debuffing
	{
		get
		{
			foreach (Effect effect in m_effects)
			{
				if (effect != null && effect.debuffing)
				{
					return true;
				}
			}
			return false;
		}
	}

	public override bool directlyDamaging
	{
		get
		{
			foreach (Effect effect in m_effects)
			{
				if (effect != null && effect.directlyDamaging)
				{
					return true;
				}
			}
			return false;
		}
	}

	public override bool helpful
	{
		get
		{
			foreach (Effect effect in m_effects)
			{
				if (effect != null && effect.helpful)
				{
					return true;
				}
			}
			return false;
		}
	}

	public override bool hostile
	{
		get
		{
			foreach (Effect effect in m_effects)
			{
				if (effect != null && effect.hostile)
				{
					return true;
				}
			}
			return false;
		}
	}

	public override bool movement
	{
		get
		{
			foreach (Effect effect in m_effects)
			{
				if (effect != null && effect.movement)
				{
					return true;
				}
			}
			return false;
		}
	}

	public override bool restorative
	{
		get
		{
			foreach (Effect effect in m_effects)
			{
				if (effect != null && !effect.restorative)
				{
					return false;
				}
			}
			return true;
		}
	}

	public override int EvaluateForAi(Entity source, ActiveAbility sourceAbility, Entity target, IVector2 targetPosition, int attenuation, int parameter)
	{
		// An empty list scores 0, but a list holding only nulls returns int.MinValue. Children are
		// scored with parameter 0 rather than the caller's parameter.
		if (m_effects.Count == 0)
		{
			return 0;
		}
		int bestEval = int.MinValue;
		foreach (Effect effect in m_effects)
		{
			if (effect != null)
			{
				int effectEval = effect.EvaluateForAi(source, sourceAbility, target, targetPosition, attenuation, 0);
				if (effectEval > bestEval)
				{
					bestEval = effectEval;
				}
			}
		}
		return bestEval;
	}

	public override void Process(Entity source, ActiveAbility sourceAbility, Entity target, IVector2 targetPosition, int attenuation, int parameter)
	{
		foreach (Effect effect in m_effects)
		{
			// Unity's object truth test also skips destroyed components, not only null references.
			if (!effect)
			{
				continue;
			}
			effect.Process(source, sourceAbility, target, targetPosition, attenuation, parameter);
			// lastResolution is read right after the child's Process, so each child must set it
			// during that call. Success stops the chain and Failed moves on. Undefined also moves
			// on but logs a warning, since it cannot be told apart from a failure.
			if (effect.lastResolution == EffectResolution.Success)
			{
				break;
			}
			if (effect.lastResolution == EffectResolution.Undefined)
			{
				Debug.LogWarning("FirstSuccessfulEffect: Used with a " + effect.GetType()?.ToString() + " effect, which returned an undefined resolution.");
			}
		}
	}
}
