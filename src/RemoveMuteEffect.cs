using UnityEngine;

/// <summary>
/// Removes Mute from a living target and, when m_transferToSource is set, puts a Mute of the same
/// duration on the source.
/// </summary>
[AddComponentMenu("Effect/Remove Mute Effect")]
public class RemoveMuteEffect : Effect {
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
    /// Scores removing Mute by how much of the target's actives Mute blocks, less the same measure
    /// for the source when Mute is transferred.
    /// </summary>
    public override int EvaluateForAi(Entity source, ActiveAbility sourceAbility, Entity target, IVector2 targetPosition, int attenuation, int parameter) {
        // check for special conditions where the effect would not transfer anything to the source
        if ( m_transferToSource ) {
            // Same guard as Process: a transfer needs an enchantable source that is not already
            // muted.
            if ( source.enchantable == null || source.enchantable.HasEnchantment( EnchantmentType.Mute ) ) {
                return 0;
            }
        }
        
        // if something is wrong, it would be a waste for us to evaluate this, so move along...
        if ( !target.IsAlive() || target.enchantable == null || !target.enchantable.HasEnchantment( EnchantmentType.Mute ) ) {
            return 0;
        }

        // give the mute score a bonus on target based if its a very effective way to incapacitate the target (more muteable abilities)
        int muteBonus = 0;
        // With no mutable actives the bonus stays 0. totalActives is at least 1 inside this block,
        // so the division is safe.
        if ( target.abilitySet != null && target.abilitySet.mutableActives > 0 ) {
            muteBonus += 100;
            int totalActives = target.abilitySet.mutableActives + target.abilitySet.nonMutableActives;
            // The bonus ranges from 100 to 300. Example: 1 mutable of 4 actives gives 100 + 200 /
            // 4 = 150.
            muteBonus += ( target.abilitySet.mutableActives * 200 ) / totalActives;
        }
        int maxRemainingMute = 100 * muteBonus / 100;
        int adjustedMaxRemainingMute = maxRemainingMute;

        // modify the target's threat value based on the target's remaining health
        int targetThreat = AiEvaluationUtility.EvaluateThreatValue( source, target );
        int adjustedThreat = targetThreat;
        if ( target.damageable != null ) {
            adjustedThreat = adjustedThreat * target.damageable.basePercentHealth / 100;
        }

        int sourceRemainingMute = 0;
        int adjustedSourceThreat = 0;
        int baseSourceThreat = 0;
        // only if the behavior is to transfer mute to the source do we need to do anything for the source portion (transfer / not-compatible)
        if ( m_transferToSource && !m_ignoreSourceTransferForAiEval ) {
            // An immune source adds no penalty.
            if ( source.resistances == null || source.resistances.GetResistanceLevel( Enchantable.k_enchantmentResistanceTypes[(int)EnchantmentType.Mute] ) != ResistanceLevel.Immune ) {
                // give the mute score a penalty on source if it is the same as the mute bonus above
                int sourceMuteBonus = 0;
                if ( source.abilitySet != null && source.abilitySet.mutableActives > 0 ) {
                    sourceMuteBonus += 100;
                    int totalActives = source.abilitySet.mutableActives + source.abilitySet.nonMutableActives;
                    sourceMuteBonus += ( source.abilitySet.mutableActives * 200 ) / totalActives;
                }
                int maxSourceMute = 100 * sourceMuteBonus / 100; 
                sourceRemainingMute = maxSourceMute;

                baseSourceThreat = AiEvaluationUtility.EvaluateThreatValue( source, source );
                adjustedSourceThreat = baseSourceThreat;
                // now modify the source's threat value based on the source's current health
                if ( source.damageable != null ) {
                    adjustedSourceThreat = adjustedSourceThreat * source.damageable.basePercentHealth / 100;
                }
            }
        }

        // compute the actual remove mute eval
        int targetEval = AiEvaluationUtility.ComputeEffectEval( this, source, target, adjustedMaxRemainingMute, adjustedThreat );
        // A positive score is reduced by the source cost and a negative one is increased by it.
        if ( targetEval > 0 ) {
            // if positive, only apply any source score as a penalty
            return ( targetEval - AiEvaluationUtility.ComputeEffectEval( this, source, target, sourceRemainingMute, adjustedSourceThreat ) );
        }

        // if negative, apply any source score as a penalty
        return ( targetEval + AiEvaluationUtility.ComputeEffectEval( this, source, target, sourceRemainingMute, adjustedSourceThreat ) );
    }

    public override void Process(Entity source, ActiveAbility sourceAbility, Entity target, IVector2 targetPosition, int attenuation, int parameter) {
        if ( !target.IsAlive() || target.enchantable == null || !target.enchantable.HasEnchantment( EnchantmentType.Mute ) ) {
            return;
        }

        if ( m_transferToSource ) {
            if ( source.enchantable == null || source.enchantable.HasEnchantment( EnchantmentType.Mute ) ) {
                return;
            }
        }

        // The duration given to the source is read from the target after the disenchant is queued.
        Demon.QueueResult( new DisenchantResult( source, target, EnchantmentType.Mute ) );
        if ( m_transferToSource ) {
            if( source.resistances == null || source.resistances.GetResistanceLevel( Enchantable.k_enchantmentResistanceTypes[(int)EnchantmentType.Mute] ) != ResistanceLevel.Immune ) {
                Demon.QueueResult( new EnchantResult( source, source, target.enchantable.GetEnchantmentDuration( EnchantmentType.Mute ), EnchantmentType.Mute ) );
            }
        }
    }
}
