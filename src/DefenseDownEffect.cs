/*
 * Defines the DefenseDown enchantment and scores it for the AI. No Process is overridden here, so
 * the inherited one applies the enchantment using the duration and enchantmentType given here.
 */
using UnityEngine;

[AddComponentMenu("Effect/Defense Down Effect")]
public class DefenseDownEffect : ApplyEnchantmentEffect
{
    public override int duration { get { return m_duration; } }

    public override EnchantmentType enchantmentType { get { return EnchantmentType.DefenseDown; } }

    public override bool aggro { get { return true; } }

    public override bool buffing { get { return false; } }

    public override bool damaging { get { return false; } }

    public override bool debuffing { get { return true; } }

    public override bool directlyDamaging { get { return false; } }

    public override bool helpful { get { return false; } }

    public override bool hostile { get { return true; } }

    public override bool movement { get { return false; } }

    public override bool restorative { get { return false; } }

    [SerializeField]
    protected int m_duration = 100;

    public override int EvaluateForAi(Entity source, ActiveAbility sourceAbility,
        Entity target, IVector2 targetPosition, int attenuation, int parameter)
    {
        int probabilityValue = GetAccuracyValue(source, sourceAbility, target, targetPosition, attenuation, parameter);
        // Multiplying and dividing by 100 cancel, so the effect value is the accuracy-based
        // probability itself; stacking against any existing DefenseDown then adjusts it.
        int effectValue = probabilityValue * 100 / 100;
        effectValue = AiEvaluationUtility.EvaluateEnchantmentStacking(target, enchantmentType, duration, effectValue);

        int threatValue = AiEvaluationUtility.EvaluateThreatValue(source, target);
        if (target.damageable != null)
        {
            // Threat keeps a 25 percent floor and grows with the target's defense investment. An
            // investment value of 50 turns a threat of 200 into 150.
            threatValue = threatValue * (25 + AiEvaluationUtility.EvaluateDefenseInvestmentValue(target)) / 100;
        }

        return AiEvaluationUtility.ComputeEffectEval(this, source, target, effectValue, threatValue);
    }
}
