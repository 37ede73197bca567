using UnityEngine;

/// <summary>
/// Removes Paralyze from a living target, optionally passing it to the source with the same
/// duration.
/// </summary>
[AddComponentMenu("Effect/Remove Paralyze Effect")]
public class RemoveParalyzeEffect : Effect {
	[SerializeField] protected bool m_transferToSource;
	[SerializeField] protected bool m_ignoreSourceTransferForAiEval;

	public override bool aggro
	{
		get
		{
		    return false;
		}
	}
	
	public override bool buffing
	{
		get
		{
		    return false;
		}
	}

	public override bool damaging
	{
		get
		{
		    return false;
		}
	}

	public override bool debuffing
	{
		get
		{
		    return false;
		}
	}
	
	public override bool directlyDamaging
	{
		get
		{
		    return false;
		}
	}

	public override bool helpful
	{
		get
		{
		    return true;
		}
	}

	public override bool hostile
	{
		get
		{
		    return false;
		}
	}
	
	// returns true if movement
	public override bool movement
	{
		get
		{
			return false;
		}
	}
	
	public override bool restorative
	{
		get
		{
		    return true;
		}
	}

    /// <summary>
    /// Scores removing Paralyze by the target's threat after health scaling, with multipliers for
    /// self-cleanse and for Summoners, less the cost of the transfer.
    /// </summary>
    public override int EvaluateForAi(Entity source, ActiveAbility sourceAbility, Entity target, IVector2 targetPosition, int attenuation, int parameter) {
        // check for special conditions where the effect would not transfer anything to the source
        if ( m_transferToSource ) {
            // Same guard as Process: a transfer needs an enchantable source that is not already
            // paralyzed.
            if ( source.enchantable == null || source.enchantable.HasEnchantment( EnchantmentType.Paralyze ) ) {
                return 0;
            }
        }
        
        // if something is wrong, it would be a waste for us to evaluate this, so move along...
        if ( !target.IsAlive() || target.enchantable == null || !target.enchantable.HasEnchantment( EnchantmentType.Paralyze ) ) {
            return 0;
        }

        // give the paralyze score a stable bonus / point as its generally very effective at incapacitating the target fully
        int maxRemainingParalyze = 200;

        // apply a bonus based on how important the target is to the source's threat value, as these are very-high-priority effects
        int targetThreat = AiEvaluationUtility.EvaluateThreatValue( source, target );
        int adjustedThreat = targetThreat;
        // now modify the target's threat value based on the target's remaining health
        if ( target.damageable != null ) {
            adjustedThreat = adjustedThreat * target.damageable.basePercentHealth / 100;
        }

        // for extra measure, give the entity more of a bonus for removing the effect on its self, as its very bad to leave yourself paralyzed
        if ( source == target ) {
            // Unlike Panic, the multipliers apply after the health scaling, and they stack.
            // Example: threat 40 at 50% health on a self-targeted Summoner gives 20 * 2 * 3 = 120.
            adjustedThreat *= 2;
        }
        // give incredibly high priority to removing paralyze to a summoner
        if ( target is Summoner ) {
            adjustedThreat *= 3;
        }

        int sourceRemainingParalyze = 0;
        int adjustedSourceThreat = 0;
        int sourceThreat = 0;
        // only if the behavior is to transfer non-self-targeted stuns need we do anything for the source portion (transfer / compatible)
        if ( m_transferToSource && !m_ignoreSourceTransferForAiEval ) {
            // The source penalty uses only the source's own health-scaled threat, without the self
            // or Summoner multipliers.
            if ( source.resistances == null || source.resistances.GetResistanceLevel( Enchantable.k_enchantmentResistanceTypes[(int)EnchantmentType.Paralyze] ) != ResistanceLevel.Immune ) {
                sourceRemainingParalyze = maxRemainingParalyze;
                sourceThreat = AiEvaluationUtility.EvaluateThreatValue( source, source );
                adjustedSourceThreat = sourceThreat;
                // now modify the source's threat value based on the source's current health
                if ( source.damageable != null ) {
                    adjustedSourceThreat = adjustedSourceThreat * source.damageable.basePercentHealth / 100;
                }
            }
        }

        int targetEval = AiEvaluationUtility.ComputeEffectEval( this, source, target, maxRemainingParalyze, adjustedThreat );
        // A positive score is reduced by the source cost and a negative one is increased by it.
        if ( targetEval > 0 ) {
            return ( targetEval - AiEvaluationUtility.ComputeEffectEval( this, source, target, sourceRemainingParalyze, adjustedSourceThreat ) );
        }

        return ( targetEval + AiEvaluationUtility.ComputeEffectEval( this, source, target, sourceRemainingParalyze, adjustedSourceThreat ) );
    }

    public override void Process(Entity source, ActiveAbility sourceAbility, Entity target, IVector2 targetPosition, int attenuation, int parameter) {
        if ( !target.IsAlive() || target.enchantable == null || !target.enchantable.HasEnchantment( EnchantmentType.Paralyze ) ) {
            return;
        }

        if ( m_transferToSource ) {
            if ( source.enchantable == null || source.enchantable.HasEnchantment( EnchantmentType.Paralyze ) ) {
                return;
            }
        }

        // The duration given to the source is read from the target after the disenchant is queued.
        Demon.QueueResult( new DisenchantResult( source, target, EnchantmentType.Paralyze ) );
        if ( m_transferToSource ) {
            if ( source.resistances == null || source.resistances.GetResistanceLevel( Enchantable.k_enchantmentResistanceTypes[(int)EnchantmentType.Paralyze] ) != ResistanceLevel.Immune ) {
                Demon.QueueResult( new EnchantResult( source, source, target.enchantable.GetEnchantmentDuration( EnchantmentType.Paralyze ), EnchantmentType.Paralyze ) );
            }
        }
    }
}
