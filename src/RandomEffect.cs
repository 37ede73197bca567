using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// One weighted option of a RandomEffect. A weight of 0 means the option can never be rolled.
/// </summary>
[System.Serializable]
public class RandomEffectEntry {

	[SerializeField] protected Effect m_effect;
	[SerializeField] protected int m_weight;
	
	public Effect effect { get { return m_effect; } }
	public int weight { get { return m_weight; } }
}

/// <summary>
/// Picks one child effect by weight each time it resolves. The category flags say whether any child
/// could behave that way.
/// </summary>
[AddComponentMenu("Effect/Random Effect")]
public class RandomEffect : Effect {
	
	[SerializeField] private List< RandomEffectEntry > m_randomEffects = new List<RandomEffectEntry>();
	
	public override bool aggro
	{
		get
		{
			foreach (RandomEffectEntry entry in m_randomEffects)
			{
				if (entry.effect != null && entry.effect.aggro)
					return true;
			}
			
			// If all of our component effects checked false, we are not an aggressive effect
			// If none of our effects are defined, we also do nothing, which is not that aggressive
			return false;
		}
	}
	
	public override bool buffing
	{
		get
		{
			foreach (RandomEffectEntry entry in m_randomEffects)
			{
				if (entry.effect != null && entry.effect.buffing)
					return true;
			}
			
			return false;
		}
	}
	
	public override bool damaging
	{
		get
		{
			foreach (RandomEffectEntry entry in m_randomEffects)
			{
				if (entry.effect != null && entry.effect.damaging)
					return true;
			}
			
			return false;
		}
	}
	
	public override bool debuffing
	{
		get
		{
			foreach (RandomEffectEntry entry in m_randomEffects)
			{
				if (entry.effect != null && entry.effect.debuffing)
					return true;
			}
			
			return false;
		}
	}
	
	public override bool directlyDamaging
	{
		get
		{
			foreach (RandomEffectEntry entry in m_randomEffects)
			{
				if (entry.effect != null && entry.effect.directlyDamaging)
					return true;
			}
			
			// If all of our component effects checked false, we are not a harmful effect
			// If none of our effects are defined, we also do nothing, which is not that helpful
			return false;
		}
	}
	
	public override bool helpful
	{
		get
		{
			foreach (RandomEffectEntry entry in m_randomEffects)
			{
				if (entry.effect != null && entry.effect.helpful)
					return true;
			}
			
			// If all of our component effects checked false, we are not a helpful effect
			// If none of our effects are defined, we also do nothing, which is not that helpful
			return false;
		}
	}
	
	public override bool hostile
	{
		get
		{
			foreach (RandomEffectEntry entry in m_randomEffects)
			{
				if (entry.effect != null && entry.effect.hostile)
					return true;
			}
			
			// If all of our component effects checked false, we are not a hostile effect
			// If none of our effects are defined, we also do nothing, which is not that hostile
			return false;
		}
	}
	
	public override bool movement
	{
		get
		{
			foreach (RandomEffectEntry entry in m_randomEffects)
			{
				if (entry.effect != null && entry.effect.movement)
					return true;
			}
			
			// If all of our component effects checked false, we are not a movement effect
			// If none of our effects are defined, we also do nothing, which is not that movement
			return false;
		}
	}
	
	/// <summary>
	/// This is the reverse of the other flags: every defined child must be restorative. An empty
	/// list counts as restorative.
	/// </summary>
	public override bool restorative
	{
		get
		{
			foreach (RandomEffectEntry entry in m_randomEffects)
			{
				if (entry.effect != null && !entry.effect.restorative)
					return false;
			}
			
			// If all of our component effects checked true, we are a restorative effect
			// If none of our effects are defined, we do nothing, which is restorative if it's "nothing weird"
			return true;
		}
	}

	/// <summary>
	/// Expected value of the children, each scaled by its share of the total weight. A child with
	/// weight 1 of 4 scoring 200 adds 50.
	/// </summary>
	public override int EvaluateForAi(
		Entity source,
		ActiveAbility sourceAbility,
		Entity target,
		IVector2 targetPosition,
		int attenuation,
		int parameter )
	{
		// Total up the weight
		int totalWeight = 0;
		foreach ( RandomEffectEntry entry in m_randomEffects)
		{
			totalWeight += entry.weight;
		}
		
		// Go through each child effect, scale by probability, return result
		int result = 0;
		foreach ( RandomEffectEntry entry in m_randomEffects )
		{
			if (entry.effect != null)
			{
				// Children are always scored with parameter 0, whatever parameter was passed in.
				int current = entry.effect.EvaluateForAi(
					source,
					sourceAbility,
					target,
					targetPosition,
					attenuation,
					0 );
				
				// Any child effect saying "DO NOT EVER EVER EVER USE THIS ABILITY" makes
				// the whole thing worthless
				if (current < 0)
					return -10000;
				// Any child effect saying 0 makes the whole thing 0, unless there's only
				// one child effect, in which case the random effect is always going to be
				// the same as its child
				else if (current == 0)
				{
					// A zero from a child only cancels the whole score when the source ability has
					// more than one effect.
					if (sourceAbility != null && sourceAbility.effects.Length > 1)
						return 0;
				}
				// Otherwise, scale by probability and add to the total result
				else
				{
					// Integer division drops remainders, so small child scores with small weights
					// can add 0.
					current = (current * entry.weight) / totalWeight;
						
					result += current;
				}
			}
			// If any entry has no effect, return 0 (empty always does nothing)
			else
				return 0;
		}
		
		return result;
	}
	
	/// <summary>
	/// Rolls 1 to totalWeight and walks the entries, subtracting each weight until the roll reaches
	/// 0 or less. With weights 1 and 3, a roll of 1 picks the first entry and a roll of 2 to 4
	/// picks the second.
	/// </summary>
	public override Effect ResolveCompoundEffect(
		Entity source,
		ActiveAbility sourceAbility,
		Entity target,
		IVector2 targetPosition,
		int attenuation,
		int parameter )
	{
		// Total up the weight
		int totalWeight = 0;
		foreach ( RandomEffectEntry entry in m_randomEffects)
		{
			totalWeight += entry.weight;
		}
		
		// Find the play!
		int roll = Random.Range(1, totalWeight+1);
		
		foreach ( RandomEffectEntry entry in m_randomEffects)
		{
			roll -= entry.weight;

			if (roll <= 0)
			{
				// Nested random effects resolve recursively. An entry with no effect returns this,
				// which Process treats as doing nothing.
				if (entry.effect != null)
					return entry.effect.ResolveCompoundEffect(
						source,
						sourceAbility,
						target,
						targetPosition,
						attenuation,
						parameter );
				else
					return this;
			}
		}
		
		// Not expected to be reached, since roll <= totalWeight
		return this;
	}
	
	public override void Process(
		Entity source,
		ActiveAbility sourceAbility,
		Entity target,
		IVector2 targetPosition,
		int attenuation,
		int parameter )
	{
		// The roll happens here on each Process call, so each application can pick a different
		// child.
		Effect winner = ResolveCompoundEffect(
			source,
			sourceAbility,
			target,
			targetPosition,
			attenuation,
			parameter );
		
		if (winner != this)
			winner.Process(
				source,
				sourceAbility,
				target,
				targetPosition,
				attenuation,
				parameter );
	}
}
