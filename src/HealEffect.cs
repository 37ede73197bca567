/// <summary>
/// Heals a living, hurt target by a flat power plus a percent of health converted through
/// PercentHealthToPower. It can optionally drain the healed amount from the source as self-damage.
/// EvaluateForAi estimates the useful heal, trims overkill, and subtracts a drain score and a large
/// risk penalty when draining could endanger the source. Process rolls the heal, clamps it and the
/// matching drain so the source always keeps at least 1 health, then queues the drain DamageResult
/// before the HealResult. Both paths skip Mended targets for mending effects and add 25% for the
/// Malleable passive.
/// </summary>
[UnityEngine.AddComponentMenu("Effect/Heal Effect")]
public class HealEffect : Effect {
    [UnityEngine.SerializeField]
    protected int m_percentageHealing;

    [UnityEngine.SerializeField]
    protected bool m_drainFromSource;

    [UnityEngine.SerializeField]
    protected bool m_ignoreInfectionForAiEval;

    [UnityEngine.SerializeField]
    protected bool m_ignoreSourceDrainForAiEval;

    [UnityEngine.SerializeField]
    protected bool m_mendingEffect;

    [UnityEngine.SerializeField]
    protected bool m_penalizeOverkillHealingForAiEval;

    [UnityEngine.SerializeField]
    protected bool m_suppressVfx;

    [UnityEngine.SerializeField]
    protected DamageType m_healingType = DamageType.Healing;

    [UnityEngine.SerializeField]
    protected int m_power = 40;

    public override bool aggro {
        get {
            return false;
        }
    }

    public override bool buffing {
        get {
            return false;
        }
    }

    public override bool damaging {
        get {
            return false;
        }
    }

    public override bool debuffing {
        get {
            return false;
        }
    }

    public override bool directlyDamaging {
        get {
            return false;
        }
    }

    public override bool helpful {
        get {
            return true;
        }
    }

    public override bool hostile {
        get {
            return false;
        }
    }

    public override bool movement {
        get {
            return false;
        }
    }

    public int power {
        get {
            return m_power;
        }
        set {
            m_power = value;
        }
    }

    public override bool restorative {
        get {
            return true;
        }
    }

    public override int EvaluateForAi(Entity source, ActiveAbility sourceAbility, Entity target, IVector2 targetPosition, int attenuation, int parameter) {
        if (!target.IsAlive() || (target.damageable != null && target.damageable.fullHealth))
        {
            return 0;
        }
        // Self-drain from a source with no health pool, or with 1 health or less, cannot be paid
        // and scores zero.
        if (m_drainFromSource && source == target && (source.damageable == null || source.damageable.health <= 1))
        {
            return 0;
        }
        int theAccuracyValueResult = 0;
        // Example: power 40, no percent healing and a damage value of 150 give (40 + 0) * 150 /
        // 100 = 60.
        int healAmount = (m_power + target.attributes.PercentHealthToPower(m_percentageHealing, source, true)) * CombatUtility.GetDamageValue(source, target, m_healingType, m_resistanceType, CombatantRole.Offense, -1) / 100;
        // Attenuation is a percent: 60 at 50 gives 30.
        healAmount = healAmount * attenuation / 100;
        int sourceHealth = 0;
        int drainRisk = 0;
        int drainAmount = 0;
        int drainThreat = 0;
        int drainRiskPower = 0;
        if (m_drainFromSource && !m_ignoreSourceDrainForAiEval)
        {
            sourceHealth = AiEvaluationUtility.EvaluateThreatValue(source, source);
            // Rates the source's vulnerability to 7/4 of the heal. A result of 200000 or more adds
            // a fixed 1000000 penalty at the end.
            drainRisk = AiEvaluationUtility.EvaluateVulnerabilityValue(source, healAmount * 7 / 4);
            if (drainRisk >= 200000)
            {
                drainRiskPower = 1000000;
            }
            drainAmount = healAmount * 120 / 100;
            // Drain counts as 120% of the heal, and its weight leans 3:1 toward the risk rating
            // over the source's own threat value.
            drainThreat = (sourceHealth + drainRisk * 3) / 4;
        }
        if (target.enchantable != null)
        {
            if (!m_ignoreInfectionForAiEval && target.enchantable.HasEnchantment(EnchantmentType.Infection))
            {
                // Infection zeroes the estimate unless m_ignoreInfectionForAiEval is set. The zero
                // check after it runs only for targets that can hold enchantments.
                healAmount = UnityEngine.Mathf.Max(0, healAmount * 0 / 100);
            }
            if (healAmount <= 0)
            {
                return 0;
            }
            if (m_mendingEffect && target.enchantable.HasEnchantment(EnchantmentType.Mended))
            {
                return 0;
            }
        }
        if (target.abilitySet != null && target.abilitySet.HasPassiveFlag(PassiveFlag.Malleable))
        {
            // Malleable targets take 125%: 40 becomes 50.
            healAmount = healAmount * 125 / 100;
        }
        int eliminatedOverkillHealingAmount = AiEvaluationUtility.EliminateOverkillHealing(target, healAmount);
        bool brandHasAssertThreatPower = false;
        // A PerfectHealthCondition brand plus some overkill raises the threat multiplier by 5/4
        // further down.
        if (target.brandable != null && target.brandable.BrandHasConditionOfType<PerfectHealthCondition>() && eliminatedOverkillHealingAmount < healAmount)
        {
            brandHasAssertThreatPower = true;
        }
        if (healAmount > 0 && m_drainFromSource && !m_ignoreSourceDrainForAiEval)
        {
            // Scales the drain to the useful share of the heal: heal 100, useful 60 and drain 120
            // give 120 * 60 / 100 = 72.
            drainAmount = drainAmount * (eliminatedOverkillHealingAmount * 100 / healAmount) / 100;
        }
        if (m_penalizeOverkillHealingForAiEval && target.damageable.basePercentHealth >= 67 && eliminatedOverkillHealingAmount < healAmount)
        {
            // Penalizes overkill on healthy targets at 67% base or more: useful 60 of 100 becomes
            // 60 - 40 * 5 / 4 = 10.
            eliminatedOverkillHealingAmount -= (healAmount - eliminatedOverkillHealingAmount) * 5 / 4;
        }
        int targetHealth = AiEvaluationUtility.EvaluateThreatValue(source, target);
        int targetHealingValue = AiEvaluationUtility.EvaluateHealingValue(target);
        // A healing value of 1000000 or more adds a large bonus, which is twenty times larger for
        // a Summoner.
        if (targetHealingValue >= 1000000)
        {
            if (target is Summoner)
            {
                theAccuracyValueResult += 20000000;
            }
            else
            {
                theAccuracyValueResult += 1000000;
            }
        }
        int theThreatValueResult = eliminatedOverkillHealingAmount;
        int drainValueResult = drainAmount;
        // Weights the healing value 3:1 against the target's threat value.
        int theThreatValueMultiplier = (targetHealth + targetHealingValue * 3) / 4;
        if (brandHasAssertThreatPower)
        {
            theThreatValueMultiplier = theThreatValueMultiplier * 5 / 4;
        }
        int healValue = AiEvaluationUtility.ComputeEffectEval(this, source, target, theThreatValueResult, theThreatValueMultiplier);
        int drainValue = AiEvaluationUtility.ComputeEffectEval(this, source, target, drainValueResult, drainThreat);
        // A negative heal score is returned alone, without the bonus or the drain cost.
        if (healValue < 0)
        {
            return healValue;
        }
        return healValue + theAccuracyValueResult - (drainValue + drainRiskPower);
    }

    public override void Process(Entity source, ActiveAbility sourceAbility, Entity target, IVector2 targetPosition, int attenuation, int parameter) {
        if (!target.IsAlive() || target.damageable == null || target.damageable.fullHealth)
        {
            return;
        }
        if (m_mendingEffect && target.enchantable != null && target.enchantable.HasEnchantment(EnchantmentType.Mended))
        {
            return;
        }
        // Unlike the AI estimate, no damage value is multiplied in here. DamageRoll produces the
        // final amount from the raw power.
        int healAmount = m_power + target.attributes.PercentHealthToPower(m_percentageHealing, source, true);
        healAmount = healAmount * attenuation / 100;
        int result = CombatUtility.DamageRoll(source, target, m_healingType, m_resistanceType, healAmount);
        if (m_drainFromSource)
        {
            // Clamps to missing health, so the drain matches the real heal.
            if (result > target.damageable.maximumHealth - target.damageable.health)
            {
                result = target.damageable.maximumHealth - target.damageable.health;
            }
            int damageAmount = result;
            Summoner summoner = source as Summoner;
            if (source.heroic)
            {
                // Heroic sources pay half. If that would kill them, the cost drops to health - 1
                // and the heal is recomputed: health 30 and result 80 give cost 40, then 29, and
                // result 58.
                damageAmount = damageAmount * 50 / 100;
                if (damageAmount >= source.damageable.health)
                {
                    damageAmount = source.damageable.health - 1;
                    result = damageAmount * 100 / 50;
                }
            }
            else if (source.rank == CharacterRank.Minion)
            {
                // Minions pay double: health 30 and result 20 give cost 40, then 29, and result
                // 14.
                damageAmount = damageAmount * 200 / 100;
                if (damageAmount >= source.damageable.health)
                {
                    damageAmount = source.damageable.health - 1;
                    result = damageAmount * 100 / 200;
                }
            }
            else if (summoner != null && summoner.auxGuardLevel > 0)
            {
                // Guard reduces the cost by 17% per level, capped at 50%: level 2 pays 66%.
                damageAmount = damageAmount * (100 - UnityEngine.Mathf.Min(50, summoner.auxGuardLevel * 17)) / 100;
                if (damageAmount >= source.damageable.health)
                {
                    damageAmount = source.damageable.health - 1;
                    result = damageAmount * 100 / (100 - UnityEngine.Mathf.Min(50, summoner.auxGuardLevel * 17));
                }
            }
            else if (damageAmount >= source.damageable.health)
            {
                damageAmount = source.damageable.health - 1;
                result = source.damageable.health - 1;
            }
            // A source at 1 health, or a zero roll, queues neither the drain nor the heal.
            if (result == 0)
            {
                return;
            }
            // The drain is queued before the heal.
            Demon.QueueResult(new DamageResult(source, source, damageAmount, false, ResistanceType.None, "drain", true, false));
        }
        if (target.abilitySet != null && target.abilitySet.HasPassiveFlag(PassiveFlag.Malleable))
        {
            // The Malleable bonus comes after the drain, so the source does not pay for it.
            result = result * 125 / 100;
        }
        Demon.QueueResult(new HealResult(source, target, result, false, m_suppressVfx));
    }
}
