/*
 * Deals damage of one resistance type, can drain part of it back to the source as healing, and
 * scores that outcome for the AI. Both EvaluateForAi and Process build a base power from the flat
 * power, a percent-of-health term, stamina scaling and a per-debuff bonus. Both then apply the
 * SharePain and Dreamstalker passives and attenuation. The AI path also scales by offense, defense
 * and resistance, while Process passes the figure to CombatUtility.DamageRoll. Both paths derive
 * drain strength and type from the Bloodthirst, ReaperMien and Gluttony passives by the same
 * rules, so the two copies must change together.
 */
using UnityEngine;

[AddComponentMenu("Effect/Damage Effect")]
public class DamageEffect : Effect
{
    public DamageType damageType { get { return m_damageType; } }

    public int power { get { return m_power; } set { m_power = value; } }

    public int drainToSourceStrength { get { return m_drainToSourceStrength; } }

    public override bool aggro { get { return true; } }

    public override bool buffing { get { return false; } }

    public override bool damaging { get { return true; } }

    public override bool debuffing { get { return false; } }

    public override bool directlyDamaging { get { return true; } }

    public override bool helpful { get { return false; } }

    public override bool hostile { get { return true; } }

    public override bool movement { get { return false; } }

    public override bool restorative { get { return false; } }

    [SerializeField]
    protected DamageType m_damageType;
    [SerializeField]
    protected int m_power = 40;
    [SerializeField]
    protected int m_percentageDamage = 0;
    [SerializeField]
    protected int m_staminaToPowerPercentage = 0;
    [SerializeField]
    protected int m_powerPerDebuff = 0;
    /// <summary>
    /// A second target resistance that scales the drained healing. None means only the strength
    /// limits the drain, unless a passive supplies a type.
    /// </summary>
    [SerializeField]
    protected ResistanceType m_drainType = ResistanceType.None;
    /// <summary>
    /// Percent of the dealt damage returned to the source as healing. Passives can raise it, but
    /// every raise is capped at 100.
    /// </summary>
    [SerializeField]
    protected int m_drainToSourceStrength = 0;
    /// <summary>
    /// When set, the hit lands only if the rolled damage is at least the target's current health;
    /// anything less is discarded.
    /// </summary>
    [SerializeField]
    protected bool m_allOrNothing = false;
    [SerializeField]
    protected bool m_allOrNothingFailQuietly = false;
    /// <summary>
    /// When set, the AI gives this effect no value against a target that already has Agony.
    /// </summary>
    [SerializeField]
    protected bool m_agonyEffect = false;
    [SerializeField]
    protected string m_overrideVerb = string.Empty;

    public override int EvaluateForAi(Entity source, ActiveAbility sourceAbility,
        Entity target, IVector2 targetPosition, int attenuation, int parameter)
    {
        if (!target.IsAlive())
        {
            return 0;
        }
        
        if (target.enchantable != null && m_agonyEffect && target.enchantable.HasEnchantment(EnchantmentType.Agony))
        {
            return 0;
        }

        int damageValue = m_power + target.attributes.PercentHealthToPower(m_percentageDamage, source, false);
        if (m_staminaToPowerPercentage > 0)
        {
            // DragonSoul scores stamina as if it were full. With m_staminaToPowerPercentage at 30
            // it adds 30 whatever the source's actual stamina, while 60 percent stamina would
            // otherwise add 18.
            if (source.abilitySet != null && source.abilitySet.HasPassiveFlag(PassiveFlag.DragonSoul))
            {
                damageValue += 100 * m_staminaToPowerPercentage / 100;
            }
            else if (source.abilitySet != null)
            {
                // This branch reads abilitySet, so stamina scaling applies only when the source
                // has an ability set.
                damageValue += source.abilitySet.percentStaminaForAbilities * m_staminaToPowerPercentage / 100;    			
            }
        }

        if (target.enchantable != null)
        {
            damageValue += (m_powerPerDebuff * target.enchantable.BadEnchantmentCount());
        }

        // These two lines form a ratio: power is multiplied by the source's offense value and
        // divided by the target's defense value, both in percent. Offense 120 against defense 80
        // turns 50 into 60 and then 75.
        damageValue = damageValue * CombatUtility.GetDamageValue(source, target, m_damageType, m_resistanceType,
            CombatantRole.Offense) / 100;
        damageValue = damageValue * 100 / CombatUtility.GetDamageValue(target, source, m_damageType, m_resistanceType,
            CombatantRole.Defense, CombatUtility.GetSourceLevel(source));

        if (source.abilitySet != null)
        {
            if (source.abilitySet.HasPassiveFlag(PassiveFlag.SharePain)
            && m_resistanceType == ResistanceType.Mind
            && source.damageable != null)
            {
                // The SharePain bonus grows with the source's missing health. At 40 percent health
                // it is 50 * 60 / 100 = 30 percent, so 100 damage becomes 130.
                int mentalPower = 50 * (100 - source.damageable.percentHealth) / 100;
                damageValue += damageValue * mentalPower / 100;
            }

            if (source.abilitySet.HasPassiveFlag(PassiveFlag.Dreamstalker)
                && target.enchantable != null
                && target.enchantable.HasEnchantment(EnchantmentType.Sleep)
                && target.damageable != null && target.damageable.fullHealth)
            {
                damageValue += damageValue * 50 / 100;
            }
        }
        
        damageValue = damageValue * attenuation / 100;

        if (target.resistances != null)
        {
            damageValue = damageValue * target.resistances.GetResistanceValue(m_resistanceType) / 100;
        }

		// From here damageValue is a percent of the target's health: 40 damage against 200 health
		// scores 20. Anything under 1 percent truncates to 0 and ends the evaluation.
		damageValue = damageValue * 100 / 
            target.attributes.GetDerivedStatValue(DerivedStat.Health);

        if (damageValue == 0)
        {
            return 0;
        }

        int effectValue = damageValue;        
        
        int threatValue = AiEvaluationUtility.EvaluateThreatValue(source, target);

        int vulnerabilityValue = AiEvaluationUtility.EvaluateVulnerabilityValue(target, damageValue);
        // Vulnerability counts three times as much as threat: threat 40 and vulnerability 80 give
        // (40 + 240) / 4 = 70.
        int severityValue = (threatValue + vulnerabilityValue * 3) / 4;

        if(target.damageable.fullHealth && target.brandable != null
		    && target.brandable.BrandHasConditionOfType<PerfectHealthCondition>())
		{
		    severityValue = severityValue * 3 / 2;
		}

        bool defendingKillable = false;
        // This flag exempts all-or-nothing effects from the early return below. It also adds
        // 200000 to a non-negative final score, or subtracts it from a negative one.
        if (vulnerabilityValue >= 200000)
        {
            defendingKillable = true;
        }

        // For an all-or-nothing effect without the flag above, the AI returns -1 when the source
        // can't be enchanted. It also returns -1 when the source is friendly to the target without
        // Charm, or hostile to it while Charmed. Otherwise it returns 0.
        if (m_allOrNothing && !defendingKillable)
        {
            if (source.enchantable == null || (source.GetReaction(target) == Reaction.Friendly
                && !source.enchantable.HasEnchantment(EnchantmentType.Charm))
                || (source.GetReaction(target) == Reaction.Hostile
                && source.enchantable.HasEnchantment(EnchantmentType.Charm)))
            {
                return -1;
            }
            else
            {
                // Hostile buff, don't sweat it.
                return 0;
            }
        }
        
        int healingEval = 0;
        ResistanceType drainType = m_drainType;
        int drainToSourceStrength = m_drainToSourceStrength;

        if (source.abilitySet != null)
        {
            if (source.abilitySet.HasPassiveFlag(PassiveFlag.Bloodthirst))  // Bloodthirst
            {
                if (m_resistanceType == ResistanceType.Slash
                    || m_resistanceType == ResistanceType.Impact
                    || m_resistanceType == ResistanceType.Pierce)
                {
                    // Bloodthirst adds 25 to the drain strength of physical damage: 0 becomes 25,
                    // and 90 is capped at 100. It also defaults the drain type to Body.
                    drainToSourceStrength = Mathf.Min(100, drainToSourceStrength + 25);

                    if (drainType == ResistanceType.None)
                    {
                        drainType = ResistanceType.Body;
                    }
                }
            }

            if (source.abilitySet.HasPassiveFlag(PassiveFlag.ReaperMien))  // Reaper's Mien
            {
                if (m_resistanceType == ResistanceType.Dark || m_resistanceType == ResistanceType.Light)
                {
                    // ReaperMien applies only to Dark or Light damage against a target at half
                    // health or less. It adds 50 to drain strength and defaults the drain type to
                    // Dark.
                    if (target.damageable.percentHealth <= 50)
                    {
                        drainToSourceStrength = Mathf.Min(100, drainToSourceStrength + 50);
                        if (drainType == ResistanceType.None)
                        {
                            drainType = ResistanceType.Dark;
                        }
                    }
                }
            }

            if (drainToSourceStrength > 0
                && source.abilitySet.HasPassiveFlag(PassiveFlag.Gluttony)) // Gluttony
            {            
                // Gluttony runs after the other passives and multiplies their combined strength by
                // 1.5. Strength 25 from Bloodthirst becomes 37, and 67 or more reaches the cap of
                // 100.
                drainToSourceStrength = Mathf.Min(100, drainToSourceStrength * 150 / 100);            
            }
        }
        
        if (drainToSourceStrength > 0)
        {            
            // The drain type's resistance scales the drained amount only when it differs from
            // m_resistanceType, because the main resistance was already applied above.
            if (target.resistances != null && drainType != ResistanceType.None && drainType != m_resistanceType)
            {
                damageValue = damageValue * target.resistances.GetResistanceValue(drainType) / 100;
            }

            damageValue = damageValue * drainToSourceStrength / 100;            

            healingEval = 100;
			int healingValue = AiEvaluationUtility.EvaluateHealingValue(source);
            // The source's need for healing counts three times as much as a fixed 100: a healing
            // value of 40 gives (100 + 120) / 4 = 55.
            healingEval = (healingEval + healingValue * 3) / 4;

            int potential = damageValue;
            damageValue = AiEvaluationUtility.EliminateOverkillHealing(source, damageValue);
            if(source.brandable != null && source.brandable.BrandHasConditionOfType<PerfectHealthCondition>()
                && damageValue < potential)
			{
                healingEval = healingEval * 5 / 4;
			}
        }

        int result = 0;
		if (defendingKillable)
        {
		    result += 200000;
        }
        
        // A negative damage score is returned on its own, minus the 200000 offset when that
        // applies. The healing part is added only to non-negative scores, so drain healing can't
        // raise a negative score.
        int score = AiEvaluationUtility.ComputeEffectEval(this, source, target, effectValue, severityValue);
        if (score >= 0)
        {
            return result + score
                + AiEvaluationUtility.ComputeEffectEval(this, source, target, damageValue, healingEval);
        }
        return score - result;
    }

    public override void Process(Entity source, ActiveAbility sourceAbility,
        Entity target, IVector2 targetPosition, int attenuation, int parameter)
    {
        // Starts as Failed, so each early return leaves Failed, including a zero roll or an
        // all-or-nothing miss. Only queuing a DamageResult sets Success.
        m_lastResolution = EffectResolution.Failed;

        // A dead target is still processed when the serialized drain strength is positive and the
        // target has a damageable. Drain granted only by passives doesn't keep a dead target in
        // play.
        if (!target.IsAlive())
        {
            if (m_drainToSourceStrength <= 0 || target.damageable == null)
            {
                return;
            }
        }

        int damageValue = m_power + target.attributes.PercentHealthToPower(m_percentageDamage, source, false);
        if (m_staminaToPowerPercentage > 0)
        {
            if (source.abilitySet != null && source.abilitySet.HasPassiveFlag(PassiveFlag.DragonSoul))
            {
                damageValue += 100 * m_staminaToPowerPercentage / 100;
            }
            else if (source.abilitySet != null)
            {
                damageValue += source.abilitySet.percentStaminaForAbilities * m_staminaToPowerPercentage / 100;
            }            
        }

        if (target.enchantable != null)
        {
            damageValue += (m_powerPerDebuff * target.enchantable.BadEnchantmentCount());

            if (source.abilitySet != null)
            {
                if (source.abilitySet.HasPassiveFlag(PassiveFlag.SharePain)
                && m_resistanceType == ResistanceType.Mind
                && source.damageable != null)
                {
                    int mentalPower = 50 * (100 - source.damageable.percentHealth) / 100;
                    damageValue += damageValue * mentalPower / 100;
                }

                if (source.abilitySet.HasPassiveFlag(PassiveFlag.Dreamstalker)
                    && target.enchantable.HasEnchantment(EnchantmentType.Sleep)
                    && target.damageable != null && target.damageable.fullHealth)
                {
                    damageValue += damageValue * 50 / 100;
                }
            }
        }

        damageValue = damageValue * attenuation / 100;

        // Damage roll does bonuses and damage variance
        int damageAmount = CombatUtility.DamageRoll(source, target, m_damageType, m_resistanceType, damageValue);
        if (damageAmount <= 0)
        {
            return;
        }

        if (m_allOrNothing && damageAmount < target.damageable.health)
        {
            if (!m_allOrNothingFailQuietly)
                Demon.QueueResult(new ResistResult(source, target));
            return;
        }

        m_lastResolution = EffectResolution.Success;
        // The two DamageResult calls differ only by a trailing true, which is passed when the
        // source ability has reaction triggers.
        if (sourceAbility == null || sourceAbility.reactionTriggers.Count == 0)
        {
            Demon.QueueResult(new DamageResult(source, target, damageAmount, true, m_resistanceType, m_overrideVerb));
        }
        else
        {
            Demon.QueueResult(new DamageResult(source, target, damageAmount, true, m_resistanceType, m_overrideVerb, true));
        }

        ResistanceType drainType = m_drainType;
        int drainToSourceStrength = m_drainToSourceStrength;

        if (source.abilitySet != null)
        {
            if (source.abilitySet.HasPassiveFlag(PassiveFlag.Bloodthirst))  // Bloodthirst
            {
                if (m_resistanceType == ResistanceType.Slash
                    || m_resistanceType == ResistanceType.Impact
                    || m_resistanceType == ResistanceType.Pierce)
                {
                    drainToSourceStrength = Mathf.Min(100, drainToSourceStrength + 25);

                    if (drainType == ResistanceType.None)
                    {
                        drainType = ResistanceType.Body;
                    }
                }
            }

            if (source.abilitySet.HasPassiveFlag(PassiveFlag.ReaperMien))  // Reaper's Mien
            {
                if (m_resistanceType == ResistanceType.Dark || m_resistanceType == ResistanceType.Light)
                {
                    if (target.damageable.percentHealth <= 50)
                    {
                        drainToSourceStrength = Mathf.Min(100, drainToSourceStrength + 50);

                        if (drainType == ResistanceType.None)
                        {
                            drainType = ResistanceType.Dark;
                        }
                    }
                }
            }

            if (drainToSourceStrength > 0
                && source.abilitySet.HasPassiveFlag(PassiveFlag.Gluttony)) // Gluttony
            {
                drainToSourceStrength = Mathf.Min(100, drainToSourceStrength * 150 / 100);
            }
        }

        // Healing starts from the rolled damage, not from how much health the target actually
        // loses, and it needs a living source.
        if (source.IsAlive() && drainToSourceStrength > 0)
        {
            int healingAmount = damageAmount;

            // Percent healing amount modifiers
            // Hero bonus
            if (target.heroic)
            {                
                // Heroic targets double the heal and minions halve it, so 20 damage drains as 40
                // or 10 before strength is applied.
                healingAmount = healingAmount * 100 / 50;
            }
            else if (target.rank == CharacterRank.Minion) // Minion penalty
            {                
                healingAmount = healingAmount * 100 / 200;
            }

            // Aux Guard
            Summoner summoner = target as Summoner;
            if (summoner != null)
            {                
                // Aux guard enlarges the heal by 17 points per level, capped at 50. Level 2
                // divides by 66, so 33 becomes 50, and level 3 or higher doubles it.
                healingAmount = healingAmount * 100 / (100 - Mathf.Min(50, summoner.auxGuardLevel * 17));
            }

            if (target.resistances != null && drainType != ResistanceType.None && drainType != m_resistanceType)
            {
                healingAmount = healingAmount * target.resistances.GetResistanceValue(drainType) / 100;
            }

            // Adding 50 before dividing rounds to the nearest point: 33 at strength 50 gives (1650
            // + 50) / 100 = 17 rather than 16.
            healingAmount = (healingAmount * drainToSourceStrength + 50) / 100;

            if (healingAmount > 0)
            {
                Demon.QueueResult(new HealResult(target, source, healingAmount, true));
            }
        }
    }
}
