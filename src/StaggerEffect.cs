using UnityEngine;

/*
Represents an effect that is applied onto a potential target (entity), and when it hits said entity, the entity becomes staggered.
*/
[AddComponentMenu("Effect/Stagger Effect")]
public class StaggerEffect : Effect
{
    [SerializeField] protected bool m_passResistResult;
    [SerializeField] protected int m_accuracy = 100;
    [SerializeField] protected AimingType m_aimingType = AimingType.Status;
    [SerializeField] protected int m_amount = 1;

    public override bool aggro { get { return false; } }
    public override bool buffing { get { return false; } }
    public override bool damaging { get { return false; } }
    public override bool debuffing { get { return false; } }
    public override bool directlyDamaging { get { return false; } }
    public override bool helpful { get { return false; } }
    public override bool hostile { get { return true; } }
    public override bool movement { get { return false; } }
    public override bool restorative { get { return false; } }

    public override int EvaluateForAi(Entity source, ActiveAbility sourceAbility, Entity target, IVector2 targetPosition, int attenuation, int parameter)
    {
        // don't try to stagger if defeated or already stunned
        if (target.actor == null || (target.enchantable != null && target.enchantable.AnyLoseATurnEnchantment()))
            return 0;

        // calculate accuracy to hit
        int accuracyValue = m_accuracy;
        // Offense aiming scales the base accuracy up or down as a percentage.
        accuracyValue = accuracyValue * CombatUtility.GetAimingValue(source, target, m_aimingType, CombatantRole.Offense, -1) / 100;
        // Dividing by the defender's aiming value means a stronger defence lowers the chance; 100
        // accuracy against a defence of 200 becomes 50.
        accuracyValue = accuracyValue * 100 / CombatUtility.GetAimingValue(target, source, m_aimingType, CombatantRole.Defense, CombatUtility.GetSourceLevel(source));
        if (target.resistances != null)
        {
            // Resistance is applied as a percentage, so a value of 0 reduces the chance to zero.
            accuracyValue = accuracyValue * target.resistances.GetResistanceValue(this.m_resistanceType) / 100;
        }
        accuracyValue = AiEvaluationUtility.AdjustAccuracy(accuracyValue);

        // fewer staggers already on the target = better
        int effectEval = ((1000 * this.m_amount) / (3 + target.actor.staggers));
        // add accuracy in, to make low accuracy moves less favorable
        effectEval = (effectEval * 100 / 1000) * (100 / 100);
        // 333 scaled down to 33, then multiplied by 80% accuracy, leaves 26.
        effectEval = effectEval * accuracyValue / 100;

        // scale by the ratio of visible friendly to hostile characters
        if (source.sightTracker != null)
        {
            int numFriends = 0, numEnemies = 0;
            foreach (Character character in source.sightTracker.GetAllVisibleCharacters())
            {
                if (source.GetReaction(character) == Reaction.Friendly)
                {
                    numFriends++;
                }
                if (source.GetReaction(character) == Reaction.Hostile)
                {
                    numEnemies++;
                }
            }
            // With equal counts the score is left unchanged; otherwise 2 friends against 1 enemy
            // gives a multiplier of 2 / 2 = 1, and 0 friends drops it to zero.
            if (numFriends != numEnemies)
            {
                effectEval = effectEval * numFriends / (numEnemies + 1);
            }
        }

        // if already exhausted, stagger is a bad idea
        if (target.actor.staggers >= 3)
        {
            // A target with 3 or more staggers keeps only a tenth of the score.
            effectEval /= 10;
        }

        // less useful against a target that last used a basic move
        if (target.abilitySet != null && target.abilitySet.lastUsedAbility == CommonAbilitySet.Get(CommonAbilityId.BasicMove))
        {
            // Integer division here can round a small score to zero.
            effectEval /= 4;
        }

        int targetFactor = AiEvaluationUtility.EvaluateThreatValue(source, target);
        return AiEvaluationUtility.ComputeEffectEval(this, source, target, effectEval, targetFactor);
    }

    public override void Process(Entity source, ActiveAbility sourceAbility, Entity target, IVector2 targetPosition, int attenuation, int parameter)
    {
        // don't try to stagger if defeated or already stunned
        if (target.actor == null || (target.enchantable != null && target.enchantable.AnyLoseATurnEnchantment()))
            return;

        int hitCount = 0;
        // Each stagger point rolls separately, so with an amount of 3 the result can apply 0 to 3
        // staggers.
        for (int i = 0; i < this.m_amount; i++)
        {
            if (CombatUtility.ToHitRoll(source, target, m_aimingType, m_resistanceType, m_accuracy))
            {
                hitCount += 1;
            }
        }

        // A resist result is only queued when no roll hit and the option is set; partial hits
        // count as success.
        if (hitCount > 0)
        {
            Demon.QueueResult(new StaggerResult(source, target, hitCount));
        }
        else if(m_passResistResult)
        {
            Demon.QueueResult(new ResistResult(source, target));
        }
    }
}
