/*
 * Grants the DefenseUp enchantment to a living, enchantable target with no hit roll. It scores the
 * buff for the AI with the same defense-weighted threat formula DefenseDownEffect uses.
 */
using UnityEngine;

[AddComponentMenu("Effect/Defense Up Effect")]
public class DefenseUpEffect : Effect
{
    public override bool aggro { get { return false; } }

    public override bool buffing { get { return true; } }

    public override bool damaging { get { return false; } }

    public override bool debuffing { get { return false; } }

    public override bool directlyDamaging { get { return false; } }

    public override bool helpful { get { return true; } }

    public override bool hostile { get { return false; } }

    public override bool movement { get { return false; } }

    public override bool restorative { get { return false; } }

    [SerializeField]
    protected int m_duration = 100;

    public override int EvaluateForAi(Entity source, ActiveAbility sourceAbility,
        Entity target, IVector2 targetPosition, int attenuation, int parameter)
    {
        int effectValue = 100;
        // The buff's value drops from 100 to 10 for a target that is a full pacifist at full
        // health and whose last used ability wasn't damaging.
        if (target.abilitySet != null && target.abilitySet.isFullPacifist
            && target.damageable != null && target.damageable.fullHealth
            && !target.abilitySet.lastUsedAbility.damaging)
        {
            effectValue /= 10;
        }
        
        effectValue = AiEvaluationUtility.EvaluateEnchantmentStacking(target, EnchantmentType.DefenseUp,
            m_duration, effectValue);

        int threatValue = AiEvaluationUtility.EvaluateThreatValue(source, target);
        if (target.damageable != null)
        {
            // With an investment value of 75, the threat is kept whole: (25 + 75) / 100.
            threatValue = threatValue * (25 + AiEvaluationUtility.EvaluateDefenseInvestmentValue(target)) / 100;
        }

        return AiEvaluationUtility.ComputeEffectEval(this, source, target, effectValue, threatValue);
    }

    public override void Process(Entity source, ActiveAbility sourceAbility,
        Entity target, IVector2 targetPosition, int attenuation, int parameter)
    {
        if (!target.IsAlive() || target.enchantable == null)
        {
            return;
        }

        // Uses m_duration and EnchantmentType.DefenseUp directly, because this class derives from
        // Effect and has no duration or enchantmentType properties.
        Demon.QueueResult(new EnchantResult(source, target, m_duration, EnchantmentType.DefenseUp));
    }
}
