/*
 * Shortens by a fixed amount the durations of the target's enchantments of one resistance type.
 * Process queues one ReduceEnchantmentDurationResult carrying the type and amount. The flags
 * depend on that type: shortening Buff enchantments counts as hostile, while any other type counts
 * as helpful and restorative. The AI score grows with the number of matching enchantments and how
 * many would run out, and is then weighted per type.
 */
using System.Collections.Generic;
using UnityEngine;

[AddComponentMenu("Effect/Reduce Enchantment Duration Effect")]
public class ReduceEnchantmentDurationEffect : Effect
{
    /// <summary>
    /// Picks which enchantments are affected through GetEnchantmentsOfType; choosing Buff switches
    /// the helpful, hostile and restorative flags.
    /// </summary>
    [SerializeField]
    protected ResistanceType m_targetResistanceType;

    /// <summary>
    /// Duration removed from each matching enchantment; EvaluateForAi also uses it as the threshold
    /// for an enchantment counting as expiring.
    /// </summary>
    [SerializeField]
    protected int m_reduction = 10;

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
            return true;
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
            if (m_targetResistanceType == ResistanceType.Buff)
            {
                return false;
            }
            return true;
        }
    }

    public override bool hostile
    {
        get
        {
            if (m_targetResistanceType == ResistanceType.Buff)
            {
                return true;
            }
            return false;
        }
    }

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
            if (m_targetResistanceType == ResistanceType.Buff)
            {
                return false;
            }
            return true;
        }
    }

    public override int EvaluateForAi(Entity source, ActiveAbility sourceAbility, Entity target, IVector2 targetPosition, int attenuation, int parameter)
    {
        if (!target.IsAlive() || target.enchantable == null)
        {
            return 0;
        }
        List<EnchantmentType> enchantmentsOfType = target.enchantable.GetEnchantmentsOfType(m_targetResistanceType);
        if (enchantmentsOfType.Count == 0)
        {
            return 0;
        }
        // Weights are percentages applied at the end of the value; a type not listed keeps 0,
        // which makes the value zero.
        int weight = 0;
        switch (m_targetResistanceType)
        {
            case ResistanceType.Body:
                weight = 100;
                break;
            case ResistanceType.Mind:
                weight = 200;
                break;
            case ResistanceType.Matter:
                weight = 150;
                break;
            case ResistanceType.Fire:
                weight = 50;
                break;
            case ResistanceType.Ice:
                weight = 33;
                break;
            case ResistanceType.Electricity:
                weight = 100;
                break;
            case ResistanceType.Light:
                weight = 100;
                break;
            case ResistanceType.Dark:
                weight = 100;
                break;
            case ResistanceType.Buff:
                weight = 50;
                break;
            case ResistanceType.Debuff:
                weight = 50;
                break;
        }
        // Worked example: reduction 10 and two matching enchantments, one with duration 8, give
        // 5*10*2 = 100, plus 50 for the expiring one = 150, and a Mind weight of 200 makes 300.
        int value = 5 * m_reduction * enchantmentsOfType.Count;
        int expiringCount = 0;
        foreach (EnchantmentType item in enchantmentsOfType)
        {
            if (target.enchantable.GetEnchantmentDuration(item) <= m_reduction)
            {
                expiringCount++;
            }
        }
        value += 50 * expiringCount;
        value = value * weight / 100;
        int threat = AiEvaluationUtility.EvaluateThreatValue(source, target);
        return AiEvaluationUtility.ComputeEffectEval(this, source, target, value, threat);
    }

    public override void Process(Entity source, ActiveAbility sourceAbility, Entity target, IVector2 targetPosition, int attenuation, int parameter)
    {
        if (!target.IsAlive() || target.enchantable == null)
        {
            return;
        }
        // No per-enchantment check happens here; the type and the amount go to the result as they
        // are.
        Demon.QueueResult(new ReduceEnchantmentDurationResult(source, target, m_targetResistanceType, m_reduction));
    }
}
