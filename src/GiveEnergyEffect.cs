/// <summary>
/// Gives energy to a target's actor, and scores that gift for the AI using the same amount rule.
/// EvaluateForAi and Process both start from m_amount. They can optionally add back the target's
/// negative energy, and can optionally cap the gift so the target ends no higher than the most
/// energetic character in the active level. The two differ in the cap's floor: the AI estimate
/// starts from the source's own energy, while Process starts from 1000. Process queues a
/// GiveEnergyResult and does not change energy directly.
/// </summary>
[UnityEngine.AddComponentMenu("Effect/Give Energy Effect")]
public class GiveEnergyEffect : Effect {
    [UnityEngine.SerializeField]
    protected bool m_removeNegativeEnergyFirst;

    [UnityEngine.SerializeField]
    protected int m_amount = 1000;

    [UnityEngine.SerializeField]
    protected bool m_preventOverflow = true;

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

    public override bool restorative {
        get {
            return false;
        }
    }

    public override int EvaluateForAi(Entity source, ActiveAbility sourceAbility, Entity target, IVector2 targetPosition, int attenuation, int parameter) {
        // Scores zero when the target has no actor, or is stoned, asleep or under any lose-a-turn
        // enchantment.
        if (target.actor == null || (target.enchantable != null && (target.enchantable.AnyLoseATurnEnchantment() || target.enchantable.HasEnchantment(EnchantmentType.Stone) || target.enchantable.HasEnchantment(EnchantmentType.Sleep))))
        {
            return 0;
        }
        // A source that tracks sight but sees no enemies gets no value from this.
        if (source.sightTracker != null && !source.sightTracker.enemiesInSight)
        {
            return 0;
        }
        if (target.abilitySet != null)
        {
            if (target.abilitySet.lastUsedAbility == CommonAbilitySet.Get(CommonAbilityId.BasicMove))
            {
                return 0;
            }
            // Scores zero when the target just moved or just used an energy-giving ability, so
            // gifts do not chain onto the same target.
            if (target.abilitySet.lastUsedAbility != null && target.abilitySet.lastUsedAbility.HasEffectOfType<GiveEnergyEffect>())
            {
                return 0;
            }
        }
        int energyAmount = m_amount;
        // The overflow cap begins at the source's own energy and rises to the highest energy found
        // among the level's characters.
        int highestEnergyLevel = source.actor.energy;
        foreach (Character c in Demon.activeLevel.characters)
        {
            if (c.actor != null && c.actor.energy > highestEnergyLevel)
            {
                highestEnergyLevel = c.actor.energy;
            }
        }
        if (m_removeNegativeEnergyFirst && target.actor.energy < 0)
        {
            // Cancels the target's debt first: energy -300 with amount 1000 gives 1300, leaving
            // the target at 1000.
            energyAmount += target.actor.energy * -1;
        }
        if (m_preventOverflow && (target.actor.energy + energyAmount) > highestEnergyLevel)
        {
            // Example: highest 1200, target at 500, amount 1000 gives 1500 > 1200, so the amount
            // becomes 700. The Max keeps the amount at least 1 even when the target is already at
            // or above the highest.
            energyAmount = UnityEngine.Mathf.Max(1, highestEnergyLevel - target.actor.energy);
        }
        int theAccuracyValueResult = 0;
        int theThreatValueResult = 0;
        // Integer steps reduce to 100 plus a tenth of the amount: 700 gives 100 + 70 = 170.
        theAccuracyValueResult = 100 + energyAmount * 100 / 1000 * 100 / 100;
        theThreatValueResult = AiEvaluationUtility.EvaluateThreatValue(source, target);
        if (target.enchantable != null)
        {
            if (target.enchantable.HasEnchantment(EnchantmentType.Paralyze))
            {
                // Paralyze halves the threat, Panic then divides it by three, and Charm flips its
                // sign, so a charmed target scores against giving.
                theThreatValueResult /= 2;
            }
            if (target.enchantable.HasEnchantment(EnchantmentType.Panic))
            {
                theThreatValueResult /= 3;
            }
            if (target.enchantable.HasEnchantment(EnchantmentType.Charm))
            {
                theThreatValueResult *= -1;
            }
        }
        return AiEvaluationUtility.ComputeEffectEval(this, source, target, theAccuracyValueResult, theThreatValueResult);
    }

    public override void Process(Entity source, ActiveAbility sourceAbility, Entity target, IVector2 targetPosition, int attenuation, int parameter) {
        if (target.actor == null)
        {
            return;
        }
        int energyAmount = m_amount;
        // The cap floor is fixed at 1000 here, unlike the source-energy floor in EvaluateForAi, so
        // the two can disagree on the final amount.
        int highestEnergyLevel = 1000;
        foreach (Character c in Demon.activeLevel.characters)
        {
            if (c.actor != null && c.actor.energy > highestEnergyLevel)
            {
                highestEnergyLevel = c.actor.energy;
            }
        }
        if (m_removeNegativeEnergyFirst && target.actor.energy < 0)
        {
            energyAmount += target.actor.energy * -1;
        }
        if (m_preventOverflow && (target.actor.energy + energyAmount) > highestEnergyLevel)
        {
            energyAmount = UnityEngine.Mathf.Max(1, highestEnergyLevel - target.actor.energy);
        }
        // A zero or negative configured m_amount that skipped the overflow clamp queues nothing.
        if (energyAmount > 0)
        {
            Demon.QueueResult(new GiveEnergyResult(source, target, energyAmount));
        }
    }
}
