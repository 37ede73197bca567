/*
 * Base for effect components. Subclasses report category flags, score themselves for the AI
 * through EvaluateForAi, and queue their outcomes in Process. Subclasses write m_lastResolution
 * during Process, and callers read it back through lastResolution afterwards.
 */
using UnityEngine;

public abstract class Effect : MonoBehaviour
{
	public enum EffectResolution
	{
		/// <summary>
		/// Undefined is the default value. A subclass that never writes m_lastResolution leaves it
		/// here, and FirstSuccessfulEffect logs a warning for that case.
		/// </summary>
		Undefined = 0,
		Failed = 1,
		Success = 2
	}

	[SerializeField]
	protected ResistanceType m_resistanceType;

	[SerializeField]
	private bool m_sourceEffect;

	protected EffectResolution m_lastResolution;

	public EffectResolution lastResolution
	{
		get
		{
			return m_lastResolution;
		}
	}

	public ResistanceType resistanceType
	{
		get
		{
			return m_resistanceType;
		}
	}

	public bool sourceEffect
	{
		get
		{
			return m_sourceEffect;
		}
	}

	public abstract bool aggro { get; }

	public abstract bool buffing { get; }

	public abstract bool damaging { get; }

	public abstract bool debuffing { get; }

	public abstract bool directlyDamaging { get; }

	public abstract bool helpful { get; }

	public abstract bool hostile { get; }

	public abstract bool movement { get; }

	public abstract bool restorative { get; }

	public abstract int EvaluateForAi(Entity source, global::ActiveAbility sourceAbility, Entity target, IVector2 targetPosition, int attenuation, int parameter);

	/// <summary>
	/// The default returns this effect unchanged; an override can return a different effect chosen
	/// from the same arguments.
	/// </summary>
	public virtual Effect ResolveCompoundEffect(Entity source, global::ActiveAbility sourceAbility, Entity target, IVector2 targetPosition, int attenuation, int parameter)
	{
		return this;
	}

	public abstract void Process(Entity source, global::ActiveAbility sourceAbility, Entity target, IVector2 targetPosition, int attenuation, int parameter);

	protected Effect()
	{
	}
}
