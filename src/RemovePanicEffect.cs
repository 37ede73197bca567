using UnityEngine;

/// <summary>
/// Removes Panic from a living target. There is no transfer to the source.
/// </summary>
[AddComponentMenu("Effect/Remove Panic Effect")]
public class RemovePanicEffect : Effect {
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
    /// Scores removing Panic by the target's threat. A panicked Summoner adds a very large bonus so
    /// that this outranks almost any other choice.
    /// </summary>
    public override int EvaluateForAi(Entity source, ActiveAbility sourceAbility, Entity target, IVector2 targetPosition, int attenuation, int parameter) {

        // if something is wrong, it would be a waste for us to evaluate this, so move along...
        if ( !target.IsAlive() || target.enchantable == null || !target.enchantable.HasEnchantment( EnchantmentType.Panic ) ) {
            return 0;
        }

        // give the panic some immediate winning score / point and some stable bonus as its a mildly powerful necessary enchantment (quite nasty)
        int immediateSnapOutOfPanicBonus = 0;
        int maxRemainingPanic = 300;

        // apply a bonus based on how important the target is to the source's threat value, as controlling panicked targets is important
        int targetThreat = AiEvaluationUtility.EvaluateThreatValue( source, target );
        int adjustedThreat = targetThreat;

        // for extra measure, give the entity more of a bonus for removing the effect on its self, as its very bad to leave a panicked entity to its own devices
        if ( source == target ) {
            // Self-cleanse doubles the threat before the health scaling. Example: threat 50 at 60%
            // health gives 100 * 60 / 100 = 60.
            adjustedThreat *= 2;
        }
        // give incredibly high priority to cleansing a panicked summoner
        if ( target is Summoner ) {
            immediateSnapOutOfPanicBonus = 2000000; // massive because this will most likely result in an instant player loss
        }

        if ( target.damageable != null ) {
            adjustedThreat = adjustedThreat * target.damageable.basePercentHealth / 100;
        }

        int targetEval = AiEvaluationUtility.ComputeEffectEval( this, source, target, maxRemainingPanic, adjustedThreat );
        // A negative score is returned without the Summoner bonus, so the bonus never hides a
        // losing evaluation.
        if ( targetEval < 0 ) {
            return targetEval;
        }

        return targetEval + immediateSnapOutOfPanicBonus;
    }

    public override void Process(Entity source, ActiveAbility sourceAbility, Entity target, IVector2 targetPosition, int attenuation, int parameter) {
        if ( !target.IsAlive() || target.enchantable == null || !target.enchantable.HasEnchantment( EnchantmentType.Panic ) ) {
            return;
        }

        Demon.QueueResult( new DisenchantResult( source, target, EnchantmentType.Panic ) );
    }
}
