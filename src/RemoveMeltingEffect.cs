using UnityEngine;

/// <summary>
/// Removes Melting from a living target. There is no transfer option, so the source is never
/// affected.
/// </summary>
[AddComponentMenu("Effect/Remove Melting Effect")]
public class RemoveMeltingEffect : Effect {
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
    /// Returns 0 when the target is dead, cannot hold enchantments or is not melting, which matches
    /// the cases where Process does nothing.
    /// </summary>
    public override int EvaluateForAi(Entity source, ActiveAbility sourceAbility, Entity target, IVector2 targetPosition, int attenuation, int parameter) {

        // if something is wrong, it would be a waste for us to evaluate this, so move along...
        if ( !target.IsAlive() || target.enchantable == null || !target.enchantable.HasEnchantment( EnchantmentType.Melting ) ) {
            return 0;
        }

        int maxRemainingMelting = 200; // melting is a somewhat nasty enchantment, so give it a somewhat decent winnable score by default
        // Regen on the target triples the base from 200 to 600.
        if ( target.enchantable != null && target.enchantable.HasEnchantment( EnchantmentType.Regen ) ) {
            maxRemainingMelting *= 3; // multiply the score as removing melting immediate actual win if immediately followed by a heal
        }

        int totalHealing = AiEvaluationUtility.EvaluateHealingValue( target );
        int adjustedTotalHealing = totalHealing;

        // compute the actual remove melting eval
        return AiEvaluationUtility.ComputeEffectEval( this, source, target, maxRemainingMelting, adjustedTotalHealing );
    }

    public override void Process(Entity source, ActiveAbility sourceAbility, Entity target, IVector2 targetPosition, int attenuation, int parameter) {
        if ( !target.IsAlive() || target.enchantable == null || !target.enchantable.HasEnchantment( EnchantmentType.Melting ) ) {
            return;
        }

        Demon.QueueResult( new DisenchantResult( source, target, EnchantmentType.Melting ) );
    }
}
