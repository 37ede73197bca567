/*
 * Blinds the target through the shared ApplyEnchantmentEffect roll. Its AI score grows with how
 * much of the target's active ability set is ranged. The score combines the estimated hit chance,
 * a base weight raised by that ranged share, enchantment stacking, and threat scaled by the
 * target's health.
 */
using UnityEngine;

[AddComponentMenu("Effect/Blind Effect")]
public class BlindEffect : ApplyEnchantmentEffect
{
    [SerializeField]
    protected int m_duration = 30;

    public override int duration
    {
        get { return m_duration; }
    }

    public override EnchantmentType enchantmentType
    {
        get { return EnchantmentType.Blind; }
    }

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
        get { return true; }
    }

    public override bool directlyDamaging
    {
        get { return false; }
    }

    public override bool helpful
    {
        get { return false; }
    }

    public override bool hostile
    {
        get { return true; }
    }

    public override bool movement
    {
        get { return false; }
    }

    public override bool restorative
    {
        get { return false; }
    }

    public override int EvaluateForAi(
        Entity source,
        ActiveAbility sourceAbility,
        Entity target,
        IVector2 targetPosition,
        int attenuation,
        int parameter)
    {
        int accuracyValue = GetAccuracyValue(source, sourceAbility,
            target, targetPosition, attenuation, parameter);

        // A base weight of 150 rises by up to 150 more with the ranged share: 2 ranged out of 4
        // active abilities gives 150 + 75 = 225.
        int offensiveEval = 150;
        if (target.abilitySet != null)
        {
            int targetAbilityCount = target.abilitySet.GetAllActiveAbilities().Count;
            offensiveEval += target.abilitySet.rangedActiveAbilityCount
                * 150 / targetAbilityCount;
        }

        int objectiveEval = 100 * offensiveEval / 100;
        // The weight is applied as a percent of the hit chance: accuracy 40 with weight 225 gives
        // 90.
        int totalEval = accuracyValue * objectiveEval / 100;

        totalEval = AiEvaluationUtility.EvaluateEnchantmentStacking(
            target, enchantmentType, duration, totalEval);

        int threatValue = AiEvaluationUtility.EvaluateThreatValue(source, target);
        if (target.damageable != null)
        {
            // Threat shrinks with the target's health percent, so a target at half health counts
            // for half its threat.
            threatValue = threatValue * target.damageable.basePercentHealth / 100;
        }

        return AiEvaluationUtility.ComputeEffectEval(this, source, target,
            totalEval, threatValue);
    }
}
