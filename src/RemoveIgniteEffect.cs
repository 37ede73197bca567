using UnityEngine;

/// <summary>
/// Removes Ignite from a living target and, when m_transferToSource is set, passes the same
/// duration to the source.
/// </summary>
[AddComponentMenu("Effect/Remove Ignite Effect")]
public class RemoveIgniteEffect : Effect {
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
    /// Scores removing Ignite by the target's healing value rather than threat, less the cost of
    /// Ignite moving to the source. Returns 0 wherever Process would do nothing.
    /// </summary>
    public override int EvaluateForAi(Entity source, ActiveAbility sourceAbility, Entity target, IVector2 targetPosition, int attenuation, int parameter) {
        // check for special conditions where the effect would not transfer anything to the source
        if ( m_transferToSource ) {
            // Same guard as Process: a transfer needs an enchantable source that is not already
            // ignited.
            if ( source.enchantable == null || source.enchantable.HasEnchantment( EnchantmentType.Ignite ) ) {
                return 0;
            }
        }
        
        // if something is wrong, it would be a waste for us to evaluate this, so move along...
        if ( !target.IsAlive() || target.enchantable == null || !target.enchantable.HasEnchantment( EnchantmentType.Ignite ) ) {
            return 0;
        }

        // give the ignite score a bonus on target based on its total remaining healing
        // at this point it is not trivial to determine when igniting only provides actional value, so
        // we can just give it some bonus (arbitrary) to provide some action value under all conditions
        int maxRemainingIgnite = 50;

        int totalHealing = AiEvaluationUtility.EvaluateHealingValue( target );
        int adjustedTotalHealing = totalHealing;

        int sourceRemainingIgnite = 0;
        int adjustedSourceIgniteThreat = 0;
        int sourceIgniteThreat = 0;
        // only if the behavior is to transfer ignite need we do anything for the source portion (transfer / compatible)
        if ( m_transferToSource && !m_ignoreSourceTransferForAiEval ) {
            // The source cost uses the same fixed 50 and the source's own healing value, so
            // ignoring an immune source leaves both at 0 and adds no penalty.
            if ( source.resistances == null || source.resistances.GetResistanceLevel( Enchantable.k_enchantmentResistanceTypes[(int)EnchantmentType.Ignite] ) != ResistanceLevel.Immune ) {
                // give the heal score a penalty on source as we really don;t want to heal the source at all under any phase of battle, and if possible, want to damage it
                sourceIgniteThreat = AiEvaluationUtility.EvaluateHealingValue( source );
                sourceRemainingIgnite = maxRemainingIgnite;
                adjustedSourceIgniteThreat = sourceIgniteThreat;
            }
        }

        // compute the actual remove ignite eval
        int targetEval = AiEvaluationUtility.ComputeEffectEval( this, source, target, maxRemainingIgnite, adjustedTotalHealing );
        // A positive score is reduced by the source cost and a negative one is increased by it.
        if ( targetEval > 0 ) {
            // if positive, only apply any source score as a penalty
            return ( targetEval - AiEvaluationUtility.ComputeEffectEval( this, source, target, sourceRemainingIgnite, adjustedSourceIgniteThreat ) );
        }

        // if negative, apply any source score as a penalty
        return ( targetEval + AiEvaluationUtility.ComputeEffectEval( this, source, target, sourceRemainingIgnite, adjustedSourceIgniteThreat ) );
    }

    public override void Process(Entity source, ActiveAbility sourceAbility, Entity target, IVector2 targetPosition, int attenuation, int parameter) {
        if ( !target.IsAlive() || target.enchantable == null || !target.enchantable.HasEnchantment( EnchantmentType.Ignite ) ) {
            return;
        }

        if ( m_transferToSource ) {
            if ( source.enchantable == null || source.enchantable.HasEnchantment( EnchantmentType.Ignite ) ) {
                return;
            }
        }

        // The duration handed to the source is read from the target after the disenchant is
        // queued.
        Demon.QueueResult( new DisenchantResult( source, target, EnchantmentType.Ignite ) );
        if ( m_transferToSource ) {
            if ( source.resistances == null || source.resistances.GetResistanceLevel( Enchantable.k_enchantmentResistanceTypes[(int)EnchantmentType.Ignite] ) != ResistanceLevel.Immune ) {
                Demon.QueueResult( new EnchantResult( source, source, target.enchantable.GetEnchantmentDuration( EnchantmentType.Ignite ), EnchantmentType.Ignite ) );
            }
        }
    }
}
