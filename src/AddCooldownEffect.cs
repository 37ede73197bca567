/*
 * Lengthens chosen cooldowns on a target, can hand part of that amount back to the caster as a
 * cooldown reduction, and scores the trade for the AI. Process queues one AddCooldownResult per
 * listed cooldown on the target. When the drain strength yields a positive bonus, it also queues a
 * ReduceCooldownResult for the source, capped at the source's current cooldown amount.
 * EvaluateForAi mirrors those numbers but counts only time-based cooldowns that the target or
 * source has uses of. It builds a target score and a source score, and adds the source score only
 * when the target rating is not negative.
 */
using UnityEngine;
using System.Collections.Generic;

[AddComponentMenu("Effect/Add Cooldown Effect")]
public class AddCooldownEffect : Effect
{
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
        AbilitySet targetAbilitySet = target.abilitySet;

        // Without an ability set there is no cooldown to lengthen, so the effect is rated 0.
        if (targetAbilitySet == null)
        {
            return 0;
        }

        AbilitySet sourceAbilitySet = source.abilitySet;

        int targetThreat = 0;
        int sourceThreat = 0;

        foreach (CooldownType cooldown in m_cooldownsAffected)
        {
            if (AbilitySet.k_timeBasedCooldowns.Contains(cooldown))
            {
                // A cooldown the target has no uses of adds no value, and the source side for that
                // cooldown is skipped with it.
                if (targetAbilitySet.GetCooldownUsageCount(cooldown) <= 0)
                    continue;

                // For each cooldown the target score gains 25, plus 3 per point of added duration,
                // plus 10 per use beyond the first; an increase of 5 with 2 uses gives 25 + 15 +
                // 10 = 50.
                targetThreat += 25;
                targetThreat += 100 * m_durationIncrease * 3 / 100;
                targetThreat += 100 * (targetAbilitySet.GetCooldownUsageCount(cooldown) - 1) / 10;

                // A cooldown at 10 or less doubles the running total, including points from
                // earlier cooldowns, so the 50 above becomes 100.
                if (targetAbilitySet.GetCooldownAmount(cooldown) <= 10)
                    targetThreat *= 2;

                if (sourceAbilitySet == null)
                    continue;

                // The source's share is the increase times the drain percentage, rounded down: an
                // increase of 5 at 60% gives 3. It is then limited to what the source still has on
                // that cooldown.
                int sourceBonus = (m_durationIncrease * m_drainToSourceStrength / 100);
                int sourceActualGain = 0;

                if (sourceBonus < sourceAbilitySet.GetCooldownAmount(cooldown))
                {
                    sourceActualGain = sourceBonus;
                }
                else
                {
                    sourceActualGain = sourceAbilitySet.GetCooldownAmount(cooldown);
                }

                // A zero gain, or a source with no uses of this cooldown, adds no source score.
                if (sourceActualGain <= 0 || sourceAbilitySet.GetCooldownUsageCount(cooldown) <= 0)
                    continue;

                sourceThreat += 25;
                sourceThreat += 100 * sourceActualGain * 3 / 100;
                sourceThreat += 100 * (sourceAbilitySet.GetCooldownUsageCount(cooldown) - 1) / 10;
            }
        }

        int threatToAi = AiEvaluationUtility.EvaluateThreatValue(source, target);
        int sourceImportance = 0;

        // The source score gets a fixed importance of 100 in place of a threat value, and only
        // when it is positive.
        if (sourceThreat > 0)
        {
            sourceImportance = 100;
        }

        int returnValue = AiEvaluationUtility.ComputeEffectEval(this, source, target, targetThreat, threatToAi);

        // A negative target rating is returned alone, so the caster's own gain never offsets a
        // poor choice of target.
        if (returnValue >= 0)
        {
            return returnValue + AiEvaluationUtility.ComputeEffectEval(this, source, target, sourceThreat, sourceImportance);
        }
        else
        {
            return returnValue;
        }
        
    }

    public override void Process(Entity source, ActiveAbility sourceAbility, Entity target, IVector2 targetPosition, int attenuation, int parameter)
    {
        if (target.IsAlive() == false ||
            target.abilitySet == null)
        {
            return;
        }

        // Every listed cooldown is lengthened here, whether time-based or not; only the evaluation
        // filters by k_timeBasedCooldowns.
        foreach (CooldownType cooldown in m_cooldownsAffected)
        {
            AddCooldownResult addCooldownResult = new AddCooldownResult(source, target, m_durationIncrease, cooldown);
            Demon.QueueResult(addCooldownResult);

            int sourceBonus = (m_durationIncrease * m_drainToSourceStrength / 100);

            if (sourceBonus > 0 &&
                source.abilitySet != null)
            {
                int sourceActualGain = 0;

                // The reduction given to the source is limited to its current cooldown amount, so
                // a source at 0 gets nothing queued.
                if (sourceBonus <= source.abilitySet.GetCooldownAmount(cooldown))
                {
                    sourceActualGain = sourceBonus;
                }
                else
                {
                    sourceActualGain = source.abilitySet.GetCooldownAmount(cooldown);
                }

                if (sourceActualGain > 0)
                {
                    // The target is passed first and the source second, the reverse of the
                    // AddCooldownResult above.
                    ReduceCooldownResult reduceCooldownResult = new ReduceCooldownResult(target, source, sourceActualGain, cooldown);
                    Demon.QueueResult(reduceCooldownResult);
                }
            }
        }
    }

    [SerializeField]
    protected int m_durationIncrease = 0;
    [SerializeField]
    protected int m_drainToSourceStrength = 0;
    [SerializeField]
    protected List<CooldownType> m_cooldownsAffected = new List<CooldownType>();
}
