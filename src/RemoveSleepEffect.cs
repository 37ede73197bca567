using UnityEngine;

/// <summary>
/// Inject the Remove Sleep Effect component onto a GameObject.
/// This effect removes the Sleep enchantment from the target.
/// </summary>
[AddComponentMenu("Effect/Remove Sleep Effect")]
public class RemoveSleepEffect : Effect
{
    #region Effect implementation
    public override bool aggro
    {
        get { return false; }
    }

    public override bool buffing
    {
        get { return false; }
    }

    public override bool damaging
    {
        get { return false; }
    }

    public override bool debuffing
    {
        get { return false; }
    }

    public override bool directlyDamaging
    {
        get { return false; }
    }

    public override bool helpful
    {
        get { return true; }
    }

    public override bool hostile
    {
        get { return false; }
    }

    public override bool movement
    {
        get { return false; }
    }

    public override bool restorative
    {
        get { return true; }
    }

    /// <summary>
    /// A Summoner target gets a bonus of 10000000 when the base score is not negative.
    /// </summary>
    public override int EvaluateForAi(Entity source, ActiveAbility sourceAbility, Entity target, IVector2 targetPosition, int attenuation, int parameter)
    {
        // Cannot cleanse an effect that does not exist on the target.
        if (!target.IsAlive() || target.enchantable == null || !target.enchantable.HasEnchantment(EnchantmentType.Sleep))
            return 0;

        int primeOther = 0;
        int prime = 400;

        int adjustedEval = AiEvaluationUtility.EvaluateThreatValue(source, target);
        int targetEval = adjustedEval;

        // Prioritize waking up the nexus.
        if (target is Summoner)
            primeOther = 10000000;

        // Threat is scaled by health percent, so wounded allies score lower.
        if (target.damageable != null)
            targetEval = targetEval * target.damageable.basePercentHealth / 100;

        int const_1 = AiEvaluationUtility.ComputeEffectEval(this, source, target, prime, targetEval);
        if (const_1 < 0)
            return const_1;

        return const_1 + primeOther;
    }

    public override void Process(Entity source, ActiveAbility sourceAbility, Entity target, IVector2 targetPosition, int attenuation, int parameter)
    {
        // Cannot cleanse an effect that does not exist on the target.
        if (!target.IsAlive() || target.enchantable == null || !target.enchantable.HasEnchantment(EnchantmentType.Sleep))
            return;

        Demon.QueueResult(new DisenchantResult(source, target, EnchantmentType.Sleep));
    }
    #endregion
}
