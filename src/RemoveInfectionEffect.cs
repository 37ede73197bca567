using UnityEngine;

/// <summary>
/// Removes Infection from a living target, optionally passing the same duration to the source.
/// </summary>
[AddComponentMenu("Effect/Remove Infection Effect")]
public class RemoveInfectionEffect : Effect {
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
    /// Scores removing Infection from a blend of healing and exhaustion value, less the cost of
    /// passing it to the source. Returns 0 wherever Process would do nothing.
    /// </summary>
    public override int EvaluateForAi(Entity source, ActiveAbility sourceAbility, Entity target, IVector2 targetPosition, int attenuation, int parameter) {
        // check for special conditions where the effect would not transfer anything to the source
        if ( m_transferToSource ) {
            if ( source.enchantable == null || source.enchantable.HasEnchantment( EnchantmentType.Infection ) ) {
                return 0;
            }
        }
        
        // if something is wrong, it would be a waste for us to evaluate this, so move along...
        if ( !target.IsAlive() || target.enchantable == null || !target.enchantable.HasEnchantment( EnchantmentType.Infection ) ) {
            return 0;
        }

        int maxRemainingInfection = 300; // infection is a pretty nasty enchantment, so give it a pretty decent winnable score by default
        // The enchantable null test is already ensured by the guard above. With Regen present the
        // base triples from 300 to 900.
        if ( target.enchantable != null && target.enchantable.HasEnchantment( EnchantmentType.Regen ) ) {
            maxRemainingInfection *= 3; // multiply the score as removing infection immediate actual win if immediately followed by a heal
        }

        int totalHealing = AiEvaluationUtility.EvaluateHealingValue( target );
        int totalExhaustion = AiEvaluationUtility.EvaluateExhaustionValue( target );
        // Healing carries three quarters of the weight. Example: healing 40 and exhaustion 80 give
        // (120 + 80) / 4 = 50.
        int combinedResult = ( totalHealing * 3 + totalExhaustion ) / 4;

        int sourceRemainingInfection = 0;
        int sourceHealingThreat = 0;
        int sourceExhaustionThreat = 0;
        int sourceCombinedResult = 0;
        // only if the behavior is to transfer Infection need we do anything for the source portion (transfer / compatible)
        if ( m_transferToSource && !m_ignoreSourceTransferForAiEval ) {
            if ( source.resistances == null || source.resistances.GetResistanceLevel( Enchantable.k_enchantmentResistanceTypes[(int)EnchantmentType.Infection] ) != ResistanceLevel.Immune ) {
                sourceHealingThreat = AiEvaluationUtility.EvaluateHealingValue( source );
                sourceExhaustionThreat = AiEvaluationUtility.EvaluateExhaustionValue( source );
                // The source side reuses the target's base, including any Regen tripling from the
                // target.
                sourceRemainingInfection = maxRemainingInfection;
                sourceCombinedResult = ( sourceHealingThreat * 3 + sourceExhaustionThreat ) / 4;
            }
        }

        // compute the actual remove infection eval
        int targetEval = AiEvaluationUtility.ComputeEffectEval( this, source, target, maxRemainingInfection, combinedResult );
        if ( targetEval > 0 ) {
            // if positive, only apply any source score as a penalty
            return ( targetEval - AiEvaluationUtility.ComputeEffectEval( this, source, target, sourceRemainingInfection, sourceCombinedResult ) );
        }

        // if negative, apply any source score as a penalty
        return ( targetEval + AiEvaluationUtility.ComputeEffectEval( this, source, target, sourceRemainingInfection, sourceCombinedResult ) );
    }

    public override void Process(Entity source, ActiveAbility sourceAbility, Entity target, IVector2 targetPosition, int attenuation, int parameter) {
        if ( !target.IsAlive() || target.enchantable == null || !target.enchantable.HasEnchantment( EnchantmentType.Infection ) ) {
            return;
        }

        if ( m_transferToSource ) {
            if ( source.enchantable == null || source.enchantable.HasEnchantment( EnchantmentType.Infection ) ) {
                return;
            }
        }

        // The duration given to the source is read from the target after the disenchant is queued.
        Demon.QueueResult( new DisenchantResult( source, target, EnchantmentType.Infection ) );
        if ( m_transferToSource ) {
            if ( source.resistances == null || source.resistances.GetResistanceLevel( Enchantable.k_enchantmentResistanceTypes[(int)EnchantmentType.Infection] ) != ResistanceLevel.Immune ) {
                Demon.QueueResult( new EnchantResult( source, source, target.enchantable.GetEnchantmentDuration( EnchantmentType.Infection ), EnchantmentType.Infection ) );
            }
        }
    }
}
