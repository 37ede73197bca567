using UnityEngine;

/// <summary>
/// Removes Hex from a living target and, when m_transferToSource is set, puts a Hex of the same
/// remaining duration on the source instead.
/// </summary>
[AddComponentMenu("Effect/Remove Hex Effect")]
public class RemoveHexEffect : Effect {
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
    /// Scores removing Hex as the target's score minus the cost of the source receiving it. Returns
    /// 0 whenever Process would do nothing, so the AI never picks a no-op.
    /// </summary>
    public override int EvaluateForAi(Entity source, ActiveAbility sourceAbility, Entity target, IVector2 targetPosition, int attenuation, int parameter) {
        // check for special conditions where the effect would not transfer anything to the source
        if ( m_transferToSource ) {
            // Mirrors the guard in Process: a transfer needs a source that can hold enchantments
            // and is not already hexed, otherwise the whole effect is skipped.
            if ( source.enchantable == null || source.enchantable.HasEnchantment( EnchantmentType.Hex ) ) {
                return 0;
            }
        }
        
        // if something is wrong, it would be a waste for us to evaluate this, so move along...
        if ( !target.IsAlive() || target.enchantable == null || !target.enchantable.HasEnchantment( EnchantmentType.Hex ) ) {
            return 0;
        }

        // give the hex score a bonus if the target has hexable actives (greater the percentage of these, the greater the bonus), as removing hex would be good
        int hexBonus = 150;
        if ( target.abilitySet != null && target.abilitySet.hexableAbilities > 0 ) {
            hexBonus += 50; // always give at least a small bonus in this case (helps break ties)
            int totalActives = target.abilitySet.hexableAbilities + target.abilitySet.nonHexableAbilities;
            // Share of hexable actives scaled to 150, so the bonus ranges from 200 to 350.
            // Example: 2 hexable of 4 actives gives 150 + 50 + 300 / 4 = 275. totalActives is
            // never 0 here because hexableAbilities is above 0.
            hexBonus += ( target.abilitySet.hexableAbilities * 150 ) / totalActives;
        }
        // Multiplying by 100 and then dividing by 100 leaves the bonus unchanged.
        int maxRemainingHex = 100 * hexBonus / 100;
        int adjustedMaxRemainingHex = maxRemainingHex;

        // apply a bonus based on how important the target is to the source's threat value, as these are very-high-priority effects
        int targetThreat = AiEvaluationUtility.EvaluateThreatValue( source, target );
        int adjustedThreat = targetThreat;
        // now modify the target's threat value based on the target's current health
        if ( target.damageable != null ) {
            // Scales threat by the health percentage. Example: threat 80 at 50% health gives 40.
            adjustedThreat = adjustedThreat * target.damageable.basePercentHealth / 100;
        }

        int sourceRemainingHex = 0;
        int adjustedSourceThreat = 0;
        int baseSourceThreat = 0;
        // only if the behavior is to transfer hex need we do anything for the source portion (transfer / compatible)
        if ( m_transferToSource && !m_ignoreSourceTransferForAiEval ) {
            // An immune source would not receive Hex, so its share of the score stays 0.
            if ( source.resistances == null || source.resistances.GetResistanceLevel( Enchantable.k_enchantmentResistanceTypes[(int)EnchantmentType.Hex] ) != ResistanceLevel.Immune ) {
                // give the hex score a bonus if the source has hexable actives (greater the percentage of these, the greater the bonus), as receiving hex would be bad
                int sourceHexBonus = 100;
                if ( source.abilitySet != null && source.abilitySet.hexableAbilities > 0 ) {
                    sourceHexBonus += 50; // always give at least a small bonus in this case (helps break ties)
                    int totalActives = source.abilitySet.hexableAbilities + source.abilitySet.nonHexableAbilities;
                    // The source weighting is steeper than the target's (200 against 150), so the
                    // source bonus ranges from 150 to 350.
                    sourceHexBonus += ( source.abilitySet.hexableAbilities * 200 ) / totalActives;
                }
                int maxSourceHex = 100 * sourceHexBonus / 100;
                sourceRemainingHex = maxSourceHex;

                baseSourceThreat = AiEvaluationUtility.EvaluateThreatValue( source, source );
                adjustedSourceThreat = baseSourceThreat;
                // now modify the source's threat value based on the source's current health
                if ( source.damageable != null ) {
                    adjustedSourceThreat = adjustedSourceThreat * source.damageable.basePercentHealth / 100;
                }
            }
        }

        // compute the actual remove hex eval
        int targetEval = AiEvaluationUtility.ComputeEffectEval( this, source, target, adjustedMaxRemainingHex, adjustedThreat );
        // The source cost is always subtracted on a positive score and added on a negative one, so
        // the transfer only ever pushes the result toward a worse outcome.
        if ( targetEval > 0 ) {
            // if positive, only apply any source score as a penalty
            return ( targetEval - AiEvaluationUtility.ComputeEffectEval( this, source, target, sourceRemainingHex, adjustedSourceThreat ) );
        }

        // if negative, apply any source score as a penalty
        return ( targetEval + AiEvaluationUtility.ComputeEffectEval( this, source, target, sourceRemainingHex, adjustedSourceThreat ) );
    }

    public override void Process(Entity source, ActiveAbility sourceAbility, Entity target, IVector2 targetPosition, int attenuation, int parameter) {
        if ( !target.IsAlive() || target.enchantable == null || !target.enchantable.HasEnchantment( EnchantmentType.Hex ) ) {
            return;
        }

        if ( m_transferToSource ) {
            if ( source.enchantable == null || source.enchantable.HasEnchantment( EnchantmentType.Hex ) ) {
                return;
            }
        }

        // Disenchant is queued first, and the duration is read from the target after that, so the
        // duration passed on must still be the target's value at queue time.
        Demon.QueueResult( new DisenchantResult( source, target, EnchantmentType.Hex ) );
        if ( m_transferToSource ) {
            if ( source.resistances == null || source.resistances.GetResistanceLevel( Enchantable.k_enchantmentResistanceTypes[(int)EnchantmentType.Hex] ) != ResistanceLevel.Immune ) {
                Demon.QueueResult( new EnchantResult( source, source, target.enchantable.GetEnchantmentDuration( EnchantmentType.Hex ), EnchantmentType.Hex ) );
            }
        }
    }
}
