/*
 * Against a summoner target, rolls to hit each inactive character and charms each one hit for
 * m_duration, and can queue a ResistResult for each miss. The AI score uses how many of three
 * active slots are empty as threat and an estimated hit chance as value. Any other target does
 * nothing and scores zero.
 */
using UnityEngine;

[AddComponentMenu("Effect/Relic Virus Effect")]
public class RelicVirusEffect : Effect
{
    /// <summary>
    /// When set, every failed roll queues a ResistResult; otherwise misses queue nothing.
    /// </summary>
    [SerializeField]
    protected bool m_passResistResult;

    [SerializeField]
    protected int m_accuracy = 50;

    [SerializeField]
    protected AimingType m_aimingType = AimingType.NeutralStatus;

    [SerializeField]
    protected int m_duration = 40;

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
            return true;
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
            return false;
        }
    }

    public override bool hostile
    {
        get
        {
            return true;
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
            return false;
        }
    }

    public override int EvaluateForAi(Entity source, ActiveAbility sourceAbility, Entity target, IVector2 targetPosition, int attenuation, int parameter)
    {
        Summoner summoner = target as Summoner;
        // Without inactive characters there is nothing to charm, so the score is zero.
        if (summoner == null || summoner.inactives.Count <= 0)
        {
            return 0;
        }
        int threat = 0;
        // One active gives 2 missing and threat 400. Any value above 2, and any negative value
        // from more than three actives, gets 1000.
        int missingActives = 3 - summoner.activeCount;
        if (missingActives == 0)
        {
            threat = 0;
        }
        else if (missingActives == 1)
        {
            threat = 150;
        }
        else if (missingActives == 2)
        {
            threat = 400;
        }
        else
        {
            threat = 1000;
        }
        int accuracy = m_accuracy;
        // Worked example: accuracy 50 with offense 120 and defense 100 gives 60, and a resistance
        // value of 50 then makes 30 before AdjustAccuracy.
        accuracy = accuracy * CombatUtility.GetAimingValue(source, target, m_aimingType, CombatantRole.Offense) / 100;
        accuracy = accuracy * 100 / CombatUtility.GetAimingValue(target, source, m_aimingType, CombatantRole.Defense, CombatUtility.GetSourceLevel(source));
        if (target.resistances != null)
        {
            accuracy = accuracy * target.resistances.GetResistanceValue(m_resistanceType) / 100;
        }
        accuracy = AiEvaluationUtility.AdjustAccuracy(accuracy);
        int value = accuracy;
        return AiEvaluationUtility.ComputeEffectEval(this, source, target, value, threat);
    }

    public override void Process(Entity source, ActiveAbility sourceAbility, Entity target, IVector2 targetPosition, int attenuation, int parameter)
    {
        Summoner summoner = target as Summoner;
        if (summoner == null)
        {
            return;
        }
        foreach (Character inactive in summoner.inactives)
        {
            // Each inactive rolls on its own with the unscaled m_accuracy, and attenuation is not
            // used.
            if (CombatUtility.ToHitRoll(source, inactive, m_aimingType, m_resistanceType, m_accuracy))
            {
                Demon.QueueResult(new EnchantResult(source, inactive, m_duration, EnchantmentType.Charm));
            }
            else if (m_passResistResult)
            {
                Demon.QueueResult(new ResistResult(source, inactive));
            }
        }
    }
}
