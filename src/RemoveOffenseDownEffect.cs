using UnityEngine;

/// <summary>
/// Removes OffenseDown from a living target, optionally moving it to the source with the same
/// duration.
/// </summary>
[AddComponentMenu("Effect/Remove Offense Down Effect")]
public class RemoveOffenseDownEffect : Effect {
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
    /// Scores removing OffenseDown with a small base that is cut tenfold for a side that neither
    /// uses power nor last used a damaging ability.
    /// </summary>
    public override int EvaluateForAi(Entity source, ActiveAbility sourceAbility, Entity target, IVector2 targetPosition, int attenuation, int parameter) {
        // check for special conditions where the effect would not transfer anything to the source
        if ( m_transferToSource ) {
            // Same guard as Process: a transfer needs an enchantable source that does not already
            // have OffenseDown.
            if ( source.enchantable == null || source.enchantable.HasEnchantment( EnchantmentType.OffenseDown ) ) {
                return 0;
            }
        }
        
        // if something is wrong, it would be a waste for us to evaluate this, so move along...
        if ( !target.IsAlive() || target.enchantable == null || !target.enchantable.HasEnchantment( EnchantmentType.OffenseDown ) ) {
            return 0;
        }

        // give the offense down score a stable bonus as its a minor enchantment
        int maxRemainingOffenseDown = 50;

        // apply a bonus based on how important the target is to the source's threat value, as neutralizing a powerful target it very important
        int targetThreat = AiEvaluationUtility.EvaluateThreatValue( source, target );
        int adjustedThreat = targetThreat;
        // now modify the target's threat value based on the target's current health
        if ( target.damageable != null ) {
            adjustedThreat = adjustedThreat * target.damageable.basePercentHealth / 100;
        }

        int sourceRemainingOffenseDown = 0;
        int adjustedSourceThreat = 0;
        int baseSourceThreat = 0;
        // only if the behavior is to transfer offense down need we do anything for the source portion (transfer / compatible)
        if ( m_transferToSource && !m_ignoreSourceTransferForAiEval ) {
            if ( source.resistances == null || source.resistances.GetResistanceLevel( Enchantable.k_enchantmentResistanceTypes[(int)EnchantmentType.OffenseDown] ) != ResistanceLevel.Immune ) {
                // The base is copied before the target's cut below, so the source side uses the
                // full 50 unless its own cut applies.
                sourceRemainingOffenseDown = maxRemainingOffenseDown;
                baseSourceThreat = AiEvaluationUtility.EvaluateThreatValue( source, source );
                adjustedSourceThreat = baseSourceThreat;
                // now modify the source's threat value based on the source's current health
                if ( source.damageable != null ) {
                    adjustedSourceThreat = adjustedSourceThreat * source.damageable.basePercentHealth / 100;
                }

                // before a stable penalty needs to be applied if the source ability doesn't affect the source to raise the threat more so we don't
                // apply negative eval for the transfer as the source doesn't care about being weakened
                if ( source.abilitySet != null && !source.abilitySet.usesPower && !source.abilitySet.lastUsedAbility.damaging ) {
                   sourceRemainingOffenseDown /= 10;
                }
            }
        }

        // Same rule for the target: 50 becomes 5, which makes cleansing a side that does not deal
        // damage a low priority.
        if ( target.abilitySet != null && !target.abilitySet.usesPower && !target.abilitySet.lastUsedAbility.damaging ) {
           maxRemainingOffenseDown /= 10;
        }

        // compute the actual remove offense down eval
        int targetEval = AiEvaluationUtility.ComputeEffectEval( this, source, target, maxRemainingOffenseDown, adjustedThreat );
        if ( targetEval > 0 ) {
            // if positive, only apply any source score as a penalty
            return ( targetEval - AiEvaluationUtility.ComputeEffectEval( this, source, target, sourceRemainingOffenseDown, adjustedSourceThreat ) );
        }

        // if negative, apply any source score as a penalty
        return ( targetEval + AiEvaluationUtility.ComputeEffectEval( this, source, target, sourceRemainingOffenseDown, adjustedSourceThreat ) );
    }

    public override void Process(Entity source, ActiveAbility sourceAbility, Entity target, IVector2 targetPosition, int attenuation, int parameter) {
        if ( !target.IsAlive() || target.enchantable == null || !target.enchantable.HasEnchantment( EnchantmentType.OffenseDown ) ) {
            return;
        }

        if ( m_transferToSource ) {
            if ( source.enchantable == null || source.enchantable.HasEnchantment( EnchantmentType.OffenseDown ) ) {
                return;
            }
        }

        // The duration given to the source is read from the target after the disenchant is queued.
        Demon.QueueResult( new DisenchantResult( source, target, EnchantmentType.OffenseDown ) );
        if ( m_transferToSource ) {
            if ( source.resistances == null || source.resistances.GetResistanceLevel( Enchantable.k_enchantmentResistanceTypes[(int)EnchantmentType.OffenseDown] ) != ResistanceLevel.Immune ) {
                Demon.QueueResult( new EnchantResult( source, source, target.enchantable.GetEnchantmentDuration( EnchantmentType.OffenseDown ), EnchantmentType.OffenseDown ) );
            }
        }
    }
}
