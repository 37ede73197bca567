/// <summary>
/// Applies the Guilt enchantment through the ApplyEnchantmentEffect base, with a custom AI score.
/// The score scans every character the source can see and splits them into the source's allies and
/// its enemies, swapping the two sides when the source is charmed. The scan gathers how badly
/// allies are hurt, whether an ally is an area nuker, how many enemies already carry Guilt, and the
/// healthiest enemy's percent. Accuracy is then doubled and stacked, and cut hard when no ally is
/// hurt. Threat favors near, damaged targets and drops to zero when enough healthy enemies are
/// already guilty.
/// </summary>
[UnityEngine.AddComponentMenu("Effect/Guilt Effect")]
public class GuiltEffect : ApplyEnchantmentEffect {
    [UnityEngine.SerializeField]
    protected int m_duration = 50;

    public override int duration {
        get {
            return m_duration;
        }
    }

    public override EnchantmentType enchantmentType {
        get {
            return EnchantmentType.Guilt;
        }
    }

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
            return true;
        }
    }

    public override bool directlyDamaging {
        get {
            return false;
        }
    }

    public override bool helpful {
        get {
            return false;
        }
    }

    public override bool hostile {
        get {
            return true;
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
        int theAccuracyValueResult = GetAccuracyValue(source, sourceAbility, target, targetPosition, attenuation, parameter);
        // When the source is charmed, Hostile and Friendly swap roles in the two checks below.
        bool isCharmed = false;
        if (source.enchantable != null && source.enchantable.HasEnchantment(EnchantmentType.Charm))
        {
            isCharmed = true;
        }
        bool anyoneDamaged = false;
        int damagedPriority = 1;
        int priority = 1;
        int guiltPriority = 0;
        int maxHealthPercent = 0;
        if (source.sightTracker != null)
        {
            foreach (Character enemy in source.sightTracker.GetAllVisibleCharacters())
            {
                if (enemy.GetReaction(source) == (isCharmed ? Reaction.Hostile : Reaction.Friendly))
                {
                    if (enemy.damageable != null && enemy.damageable.percentHealth < 100)
                    {
                        anyoneDamaged = true;
                        // Rounds the missing health up to tens: an ally at 73% gives (27 + 9) / 10
                        // = 3.
                        damagedPriority = UnityEngine.Mathf.Max(damagedPriority, ((100 - enemy.damageable.percentHealth) + 9) / 10);
                    }
                    if (enemy.abilitySet != null && enemy.abilitySet.areaNuker)
                    {
                        priority = 10;
                    }
                }
                if (enemy.GetReaction(source) == (isCharmed ? Reaction.Friendly : Reaction.Hostile))
                {
                    if (enemy.enchantable != null && enemy.enchantable.HasEnchantment(EnchantmentType.Guilt))
                    {
                        guiltPriority++;
                    }
                    if (enemy.damageable != null)
                    {
                        maxHealthPercent = UnityEngine.Mathf.Max(maxHealthPercent, enemy.damageable.percentHealth);
                    }
                }
            }
        }
        // Without an area-nuking ally, priority stays 1. With one, it becomes damagedPriority, the
        // number of guilty enemies required before threat is zeroed.
        priority = UnityEngine.Mathf.Min(priority, damagedPriority);
        if (maxHealthPercent < 50)
        {
            // Floors the reference health at 50, so the zeroing rule below only applies to targets
            // above 46%.
            maxHealthPercent = 50;
        }
        theAccuracyValueResult = theAccuracyValueResult * 100 * 2 / 100;
        theAccuracyValueResult = AiEvaluationUtility.EvaluateEnchantmentStacking(target, enchantmentType, duration, theAccuracyValueResult);
        if (!anyoneDamaged)
        {
            // With no hurt ally, the accuracy value drops to a fifth.
            theAccuracyValueResult /= 5;
        }
        // Closer targets score higher: 5 points off per tile of sight distance, so distance 4
        // gives 100.
        int theThreatValueResult = 120 - GridUtility.GetSightDistanceTo(source.position, target.position) * 5;

        int theThreatTempValue = 0;
        if (target.damageable != null)
        {
            if (target.damageable.percentHealth >= 13)
            {
                // A target at 60% adds 50. Targets under 13% add a flat 5 instead of 97 or more.
                theThreatTempValue = 110 - target.damageable.percentHealth;
            }
            else
            {
                theThreatTempValue = 5;
            }
        }
        theThreatValueResult += theThreatTempValue;
        // Zeroes threat for a target within 3 points of the healthiest enemy once guiltPriority
        // reaches priority. Example: max 80, target 78 > 76, one guilty enemy, priority 1.
        if (target.damageable != null && target.damageable.percentHealth > maxHealthPercent - 4 && guiltPriority >= priority)
        {
            theThreatValueResult = 0;
        }
        return AiEvaluationUtility.ComputeEffectEval(this, source, target, theAccuracyValueResult, theThreatValueResult);
    }
}
