/*
 * Charms the target through the shared ApplyEnchantmentEffect roll. Its AI score triples the
 * estimated hit chance, adjusts for existing stacks, and weighs in threat scaled by the target's
 * health.
 */
using UnityEngine;

[AddComponentMenu("Effect/Charm Effect")]
public class CharmEffect : ApplyEnchantmentEffect
{
    [SerializeField]
    protected int m_duration = 30;

    public override int duration
    {
        get { return m_duration; }
    }

    public override EnchantmentType enchantmentType
    {
        get { return EnchantmentType.Charm; }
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

        // A fixed weight of 300 percent: an estimated accuracy of 40 gives 120 before stacking.
        int totalEval = accuracyValue * 300 / 100;

        // Stacking is judged on the Charm type and this effect's duration.
        totalEval = AiEvaluationUtility.EvaluateEnchantmentStacking(
            target, enchantmentType, duration, totalEval);

        int threatValue = AiEvaluationUtility.EvaluateThreatValue(source, target);
        if (target.damageable != null)
        {
            // Threat falls with the target's health percent, so a badly hurt target counts for
            // less.
            threatValue = threatValue * target.damageable.basePercentHealth / 100;
        }

        return AiEvaluationUtility.ComputeEffectEval(this, source, target,
            totalEval, threatValue);
    }
}
