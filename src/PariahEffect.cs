/*
 * Scores for the AI the Pariah enchantment, which ApplyEnchantmentEffect applies. It surveys every
 * character the source can see, counting enemies and enemies already afflicted, tracking the
 * healthiest enemy, and noting any allied area nuker. The value grows with the number of visible
 * enemies. The threat side favours near, less healthy targets and drops to zero for the healthiest
 * ones once enough enemies already carry Pariah.
 */
using UnityEngine;

[AddComponentMenu("Effect/Pariah Effect")]
public class PariahEffect : ApplyEnchantmentEffect {
	
	[SerializeField] protected int m_duration = 50;
	
	
	public override int duration { get { return m_duration; } }
	public override EnchantmentType enchantmentType { get { return EnchantmentType.Pariah; } }
	public override bool aggro { get { return false; } }
	public override bool buffing { get { return false; } }
	public override bool damaging { get { return false; } }
	public override bool debuffing { get { return true; } }
	public override bool directlyDamaging { get { return false; } }
	public override bool helpful { get { return false; } }
	public override bool hostile { get { return true; } }
	public override bool movement { get { return false; } }
	public override bool restorative { get { return false; } }
	
	
	public override int EvaluateForAi(
		Entity source,
		ActiveAbility sourceAbility,
		Entity target,
		IVector2 targetPosition,
		int attenuation,
		int parameter )
	{
		int accuracy = GetAccuracyValue(source, sourceAbility, target, targetPosition, attenuation, parameter);
		
		// With a charmed source, any Friendly or Hostile character below passes both the ally test
		// and the enemy test.
		bool wouldBeAllies = false;
		if (source.enchantable != null
			&& source.enchantable.HasEnchantment( EnchantmentType.Charm ))
		{
			wouldBeAllies = true;
		}
		
		// Find out how many enemies we can see and how many are afflicted
		int pariahEnemies = 0;
		// Sets how many afflicted enemies are needed before healthy targets are dropped: 1
		// normally, or 10 if an allied area nuker is visible.
		int areaNukeLevel = 1;
		int enemyCount = 0;
		int highestEnemyHp = 0;
		if (source.sightTracker != null)
		{
			foreach( Character visibleCharacter in source.sightTracker.GetAllVisibleCharacters() )
			{
				if (visibleCharacter.GetReaction(source) == Reaction.Friendly // Either it's a real ally
					|| (wouldBeAllies && visibleCharacter.GetReaction(source) == Reaction.Hostile)) // Or a charmed would-be ally
				{
					if (visibleCharacter.abilitySet != null
						&& visibleCharacter.abilitySet.areaNuker)
					{
						areaNukeLevel = 10;
					}
				}
				if (visibleCharacter.GetReaction(source) == Reaction.Hostile // Either it's a real enemy
					|| (wouldBeAllies && visibleCharacter.GetReaction(source) == Reaction.Friendly)) // Or a charmed would-be enemy
				{
					if (visibleCharacter.enchantable != null
						&& visibleCharacter.enchantable.HasEnchantment(EnchantmentType.Pariah))
					{
						++pariahEnemies;
					}
					
					if ( visibleCharacter.damageable != null )
						highestEnemyHp = Mathf.Max( highestEnemyHp, visibleCharacter.damageable.percentHealth );
					
					++enemyCount;
				}
			}
		}
		
		// The floor of 50 keeps the cutoff below at 46 or higher, even when every enemy is badly
		// hurt.
		if (highestEnemyHp < 50)
			highestEnemyHp = 50;
		
		// This evaluates as ((accuracy * 100 * (enemyCount-1)) / 2) / 100, so accuracy 80 with 3
		// enemies gives 80, and a single enemy gives 0.
		int eval = (accuracy * (100 * (enemyCount-1))/2) / 100;
		eval = AiEvaluationUtility.EvaluateEnchantmentStacking(
			target,
			enchantmentType,
			duration,
			eval );
		
		// Distance to target is somewhat important
		int distanceToTarget = GridUtility.GetSightDistanceTo( source.position, target.position );
		// Distance 4 gives 100, and each extra step costs 5.
		int distanceEval = 120 - (distanceToTarget * 5);
		
		// Target's hit points being high is good but not crucial
		int hpEval = 0;
		if (target.damageable != null)
		{
			// Lower health scores higher here: 60% gives 50, 90% gives 20, and under 13% gives a
			// flat 5.
			if ( target.damageable.percentHealth >= 13 )
				hpEval = 110 - target.damageable.percentHealth;
			else
				hpEval = 5;
		}
		
		int overallEval = distanceEval + hpEval;
		// For example, if the healthiest enemy is at 80, the target is at 78, and one enemy
		// already has Pariah with no area nuker, then 78 > 76 and overallEval is 0.
		if ( target.damageable != null
			&& target.damageable.percentHealth > (highestEnemyHp-4)
			&& pariahEnemies >= areaNukeLevel )
		{
			overallEval = 0;
		}

		return AiEvaluationUtility.ComputeEffectEval( this, source, target, eval, overallEval );
	}
}
