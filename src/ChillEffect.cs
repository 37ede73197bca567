/*
 * Applies the Chill enchantment as a hostile debuff and scores it for the AI. EvaluateForAi and
 * Process compute the same duration: the serialized base plus 30 when the source has the DeepChill
 * passive. A change to one of them must be copied to the other. Process records its outcome in
 * m_lastResolution and starts from Failed, so every early exit reports failure.
 */
using UnityEngine;

[AddComponentMenu("Effect/Chill Effect")]
public class ChillEffect : ApplyEnchantmentEffect
{
    public override int duration { get { return m_duration; } }

    public override EnchantmentType enchantmentType { get { return EnchantmentType.Chill; } }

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
    protected int m_duration = 25;

    public override int EvaluateForAi(Entity source, ActiveAbility sourceAbility,
        Entity target, IVector2 targetPosition, int attenuation, int parameter)
    {
        // Only full immunity counts here. Any lesser resistance leaves the probability at 100,
        // which gives an effect value of 40, while immunity gives 0.
        int probabilityValue = 100;
        if (target.resistances != null
            && target.resistances.GetResistanceLevel(m_resistanceType) == ResistanceLevel.Immune)
        {
            probabilityValue = 0;
        }

        int effectValue = probabilityValue * 40 / 100;
        int total = duration;
        // With the default duration of 25, DeepChill makes the scored duration 55.
        if (source.abilitySet != null && source.abilitySet.HasPassiveFlag(PassiveFlag.DeepChill))
        {
            total += 30;
        }
        effectValue = AiEvaluationUtility.EvaluateEnchantmentStacking(target, enchantmentType, total, effectValue);

        int threatValue = AiEvaluationUtility.EvaluateThreatValue(source, target);
        // Threat is scaled by the target's base health percentage, so a basePercentHealth of 60
        // turns a threat of 200 into 120.
        if (target.damageable != null)
        {
            // More of a severity issue than a threat
            threatValue = threatValue * target.damageable.basePercentHealth / 100;
        }

        return AiEvaluationUtility.ComputeEffectEval(this, source, target, effectValue, threatValue);
    }

    public override void Process(Entity source, ActiveAbility sourceAbility,
        Entity target, IVector2 targetPosition, int attenuation, int parameter)
    {
        m_lastResolution = EffectResolution.Failed;

        if (!target.IsAlive() || target.enchantable == null)
        {
            return;
        }

        // A miss queues a ResistResult only when m_passResistResult is set; otherwise the call
        // leaves nothing behind but the Failed resolution.
        if(CombatUtility.ToHitRoll(source, target, m_aimingType, m_resistanceType, m_accuracy))
        {
            int total = duration;
            if (source.abilitySet != null && source.abilitySet.HasPassiveFlag(PassiveFlag.DeepChill))
            {
                total += 30;
            }

            Demon.QueueResult(new EnchantResult(source, target, total, enchantmentType));
            m_lastResolution = EffectResolution.Success;
        }
        else if(m_passResistResult)
        {
            Demon.QueueResult(new ResistResult(source, target));
        }
        return;
    }
}
