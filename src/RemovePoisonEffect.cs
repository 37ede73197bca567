using UnityEngine;

/// <summary>
/// Inject the Remove Poison Effect component onto a GameObject.
/// This effect removes all stacks of Poison from the target, visually similar to that of Restoration Effect.
/// </summary>
[AddComponentMenu("Effect/Remove Poison Effect")]
public class RemovePoisonEffect : Effect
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

    public override int EvaluateForAi(Entity source, ActiveAbility sourceAbility, Entity target, IVector2 targetPosition, int attenuation, int parameter)
    {
        // Cannot cleanse an effect that does not exist on the target.
        if (!target.IsAlive() || target.enchantable == null || target.enchantable.poisonLevel <= 0)
            return 0;

        int primeOther = 0;
        // The score grows with the square of the stack count. Three stacks give 200 * 9 = 1800.
        int prime = 200 * (target.enchantable.poisonLevel * target.enchantable.poisonLevel);

        // Take a more holistic approach to determine the healing value, and prioritize
        // removing poison before buffing with restoratives when the healing value of
        // the target is quite high.
        int healingValue = AiEvaluationUtility.EvaluateHealingValue(target);
        int adjustedEval = healingValue;
        // At a healing value of 1000000 or more, a flat bonus pushes this cleanse ahead of other
        // restoratives. A Summoner target gets 10000000, any other target 500000.
        if (healingValue >= 1000000)
        {
            // Force removing poison to take priority when the healing value of the target is high.
            if (target is Summoner)
                primeOther += 10000000;
            else
                primeOther += 500000;
        }

        int const_1 = AiEvaluationUtility.ComputeEffectEval(this, source, target, prime, adjustedEval);
        // A negative base score is returned without the bonus, so the bonus never turns a bad
        // action into a good one.
        if (const_1 < 0)
            return const_1;

        return const_1 + primeOther;
    }

    public override void Process(Entity source, ActiveAbility sourceAbility, Entity target, IVector2 targetPosition, int attenuation, int parameter)
    {
        // Cannot cleanse an effect that does not exist on the target or that has already been cleansed.
        if (!target.IsAlive() || target.enchantable == null || target.enchantable.poisonLevel <= 0)
            return;

        // Queues one Poison disenchant, which is meant to clear all stacks.
        Demon.QueueResult(new DisenchantResult(source, target, EnchantmentType.Poison));
    }
    #endregion
}
