/*
 * Lowers a target's maximum health and can drain part of that loss into the source's maximum
 * health. Power starts from m_power plus a stamina-based bonus and is scaled by attenuation.
 * Process rolls damage from it with CombatUtility.DamageRoll and can cap the damage at health
 * already lost. It then queues ReduceMaximumHealthResult and, when draining,
 * IncreaseMaximumHealthResult. EvaluateForAi repeats the power steps with expected offense,
 * defense and resistance values to get a percent of the target's health, then adds threat,
 * lethality and drain terms.
 */
using UnityEngine;

[AddComponentMenu("Effect/Reduce Maximum Health Effect")]
public class ReduceMaximumHealthEffect : Effect
{
    /// <summary>
    /// Percent of the source's stamina percentage added to power; with DragonSoul the bonus is
    /// taken as if stamina were at 100.
    /// </summary>
    [SerializeField]
    protected int m_staminaToPowerPercentage;

    /// <summary>
    /// A second resistance applied only to the drained amount, and only when it is non-zero and
    /// differs from m_resistanceType.
    /// </summary>
    [SerializeField]
    protected ResistanceType m_drainType;

    /// <summary>
    /// Percent of the damage given back to the source as maximum health; Gluttony raises it by
    /// half, up to 100.
    /// </summary>
    [SerializeField]
    protected int m_drainToSourceStrength;

    /// <summary>
    /// Caps damage at the health the target has already lost, passes false instead of true to the
    /// result, and halves the AI power instead of multiplying it by 1.5.
    /// </summary>
    [SerializeField]
    protected bool m_limitToDamageTaken;

    [SerializeField]
    protected DamageType m_damageType = DamageType.Magical;

    [SerializeField]
    protected int m_power = 40;

    public override bool aggro
    {
        get
        {
            return true;
        }
    }

    public override bool buffing
    {
        get
        {
            return false;
        }
    }

    public DamageType damageType
    {
        get
        {
            return m_damageType;
        }
    }

    public override bool damaging
    {
        get
        {
            return true;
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
            return true;
        }
    }

    public int drainToSourceStrength
    {
        get
        {
            return m_drainToSourceStrength;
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
        if (!target.IsAlive())
        {
            return 0;
        }
        int power = m_power;
        if (m_staminaToPowerPercentage > 0)
        {
            if (source.abilitySet != null && source.abilitySet.HasPassiveFlag(PassiveFlag.DragonSoul))
            {
                // DragonSoul ignores current stamina: a percentage of 20 always adds 20.
                power += 100 * m_staminaToPowerPercentage / 100;
            }
            else if (source.abilitySet != null)
            {
                // Reads the source's stamina percentage from its ability set; a source without
                // one gets no stamina bonus.
                power += source.abilitySet.percentStaminaForAbilities * m_staminaToPowerPercentage / 100;
            }
        }
        // Power is scaled up by the source's offense value and down by the target's defense value,
        // e.g. 40 with offense 120 and defense 80 gives 48 and then 60.
        power = power * CombatUtility.GetDamageValue(source, target, m_damageType, m_resistanceType, CombatantRole.Offense) / 100;
        power = power * 100 / CombatUtility.GetDamageValue(target, source, m_damageType, m_resistanceType, CombatantRole.Defense, CombatUtility.GetSourceLevel(source));
        // Half again against a sleeping target whose maximum health is not below its base maximum.
        if (source.abilitySet != null && source.abilitySet.HasPassiveFlag(PassiveFlag.Dreamstalker) && target.enchantable != null && target.enchantable.HasEnchantment(EnchantmentType.Sleep) && target.damageable != null && target.damageable.maximumHealth >= target.damageable.baseMaximumHealth)
        {
            power += power * 50 / 100;
        }
        power = power * attenuation / 100;
        if (target.resistances != null)
        {
            power = power * target.resistances.GetResistanceValue(m_resistanceType) / 100;
        }
        // Turns power into a percent of the target's derived Health stat; a result that rounds to
        // zero scores nothing.
        power = power * 100 / target.attributes.GetDerivedStatValue(DerivedStat.Health);
        if (power == 0)
        {
            return 0;
        }
        if (m_limitToDamageTaken)
        {
            // When limited, the score is capped at the power that matches the percent of health
            // already missing.
            int maximumPower = target.attributes.PercentHealthToPower(100 - target.damageable.basePercentHealth, source, false);
            if (power > maximumPower)
            {
                power = maximumPower;
            }
        }
        int drainValue = power;
        int threatValue = AiEvaluationUtility.EvaluateThreatValue(source, target);
        int vulnerability = AiEvaluationUtility.EvaluateVulnerabilityValue(target, power);
        // Vulnerability counts three times as much as plain threat, and a vulnerability of 200000
        // or more marks the hit as lethal.
        int threat = (threatValue + vulnerability * 3) / 4;
        bool lethal = false;
        if (vulnerability >= 200000)
        {
            lethal = true;
        }
        int drainThreat = 0;
        int drainStrength;
        if (m_drainToSourceStrength > 0 && source.abilitySet != null && source.abilitySet.HasPassiveFlag(PassiveFlag.Gluttony))
        {
            // Gluttony example: strength 40 becomes 60, and 80 becomes 120, which is capped at
            // 100.
            drainStrength = Mathf.Min(100, m_drainToSourceStrength * 150 / 100);
        }
        else
        {
            drainStrength = m_drainToSourceStrength;
        }
        if (drainStrength > 0)
        {
            if (target.resistances != null && m_drainType != 0 && m_drainType != m_resistanceType)
            {
                drainValue = drainValue * target.resistances.GetResistanceValue(m_drainType) / 100;
            }
            drainValue = drainValue * drainStrength / 100;
            int baseDrainThreat = 100;
            int healingValue = AiEvaluationUtility.EvaluateHealingValue(source);
            drainThreat = (baseDrainThreat + healingValue) / 2;
            int effectiveDrain = AiEvaluationUtility.EliminateOverkillHealing(source, drainValue);
            int rawDrain = drainValue;
            // If the source's maximum health modifier is at its maximum, the drain is worth
            // nothing. Otherwise the drain counts twice: once after overkill healing is taken out
            // and once raw.
            if (source.damageable.maximumHealthModifierAtMaximum)
            {
                effectiveDrain = 0;
                rawDrain = 0;
            }
            drainValue = effectiveDrain + rawDrain;
        }
        // Limited effects score half their power, and unlimited ones score one and a half times
        // it.
        if (m_limitToDamageTaken)
        {
            power /= 2;
        }
        else
        {
            power = power * 3 / 2;
        }
        int lethalBonus = 0;
        if (lethal)
        {
            lethalBonus += 200000;
        }
        int damageEval = AiEvaluationUtility.ComputeEffectEval(this, source, target, power, threat);
        int result;
        // A non-negative damage score gets the lethal bonus and the drain score added; a negative
        // one is pushed further down by the bonus and ignores the drain.
        if (damageEval >= 0)
        {
            int drainEval = AiEvaluationUtility.ComputeEffectEval(this, source, target, drainValue, drainThreat);
            result = lethalBonus + damageEval + drainEval;
        }
        else
        {
            result = damageEval - lethalBonus;
        }
        return result;
    }

    public override void Process(Entity source, ActiveAbility sourceAbility, Entity target, IVector2 targetPosition, int attenuation, int parameter)
    {
        // A dead target is still processed only when the effect drains and the target has a
        // damageable.
        if (!target.IsAlive() && (m_drainToSourceStrength <= 0 || target.damageable == null))
        {
            return;
        }
        int power = m_power;
        if (m_staminaToPowerPercentage > 0)
        {
            if (source.abilitySet != null && source.abilitySet.HasPassiveFlag(PassiveFlag.DragonSoul))
            {
                power += 100 * m_staminaToPowerPercentage / 100;
            }
            else if (source.abilitySet != null)
            {
                power += source.abilitySet.percentStaminaForAbilities * m_staminaToPowerPercentage / 100;
            }
        }
        // Process requires fullHealth for the Dreamstalker bonus, while EvaluateForAi compares
        // maximum health to base maximum health.
        if (target.enchantable != null && source.abilitySet != null && source.abilitySet.HasPassiveFlag(PassiveFlag.Dreamstalker) && target.enchantable.HasEnchantment(EnchantmentType.Sleep) && target.damageable != null && target.damageable.fullHealth)
        {
            power += power * 50 / 100;
        }
        power = power * attenuation / 100;
        int damage = CombatUtility.DamageRoll(source, target, m_damageType, m_resistanceType, power);
        // Worked example: maximum 100 and health 70 cap a roll of 45 at 30.
        if (m_limitToDamageTaken && damage > target.damageable.maximumHealth - target.damageable.health)
        {
            damage = target.damageable.maximumHealth - target.damageable.health;
        }
        if (damage <= 0)
        {
            return;
        }
        if (m_limitToDamageTaken)
        {
            Demon.QueueResult(new ReduceMaximumHealthResult(source, target, damage, m_resistanceType, false));
        }
        else
        {
            Demon.QueueResult(new ReduceMaximumHealthResult(source, target, damage, m_resistanceType, true));
        }
        int drainStrength;
        if (m_drainToSourceStrength > 0 && source.abilitySet != null && source.abilitySet.HasPassiveFlag(PassiveFlag.Gluttony))
        {
            drainStrength = Mathf.Min(100, m_drainToSourceStrength * 150 / 100);
        }
        else
        {
            drainStrength = m_drainToSourceStrength;
        }
        // The damage result is already queued, so a dead source or zero strength still deals
        // damage but gains nothing.
        if (!source.IsAlive() || drainStrength <= 0)
        {
            return;
        }
        int amount = damage;
        // Heroic targets double the drained amount and minions halve it. The summoner step is
        // separate, so a heroic summoner gets both: guard level 2 divides by 66, and level 3 or
        // more hits the cap of 50 and doubles.
        if (target.heroic)
        {
            amount = amount * 100 / 50;
        }
        else if (target.rank == CharacterRank.Minion)
        {
            amount = amount * 100 / 200;
        }
        Summoner summoner = target as Summoner;
        if (summoner != null)
        {
            amount = amount * 100 / (100 - Mathf.Min(50, summoner.auxGuardLevel * 17));
        }
        if (target.resistances != null && m_drainType != 0 && m_drainType != m_resistanceType)
        {
            amount = amount * target.resistances.GetResistanceValue(m_drainType) / 100;
        }
        // Rounds to nearest: 33 at strength 50 gives (1650+50)/100 = 17.
        amount = (amount * drainStrength + 50) / 100;
        if (amount > 0)
        {
            // The target is passed first and the source second, so the source is the one that
            // gains.
            Demon.QueueResult(new IncreaseMaximumHealthResult(target, source, amount));
        }
    }
}
