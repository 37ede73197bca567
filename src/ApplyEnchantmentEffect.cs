/*
 * Base for effects that put a timed enchantment on a target after an accuracy roll. Subclasses
 * supply the duration and enchantment type, and may reshape the base accuracy through the hook.
 * GetAccuracyValue is the AI-side estimate of the hit chance, while Process performs the real roll
 * and records the outcome in m_lastResolution.
 */
using UnityEngine;

public abstract class ApplyEnchantmentEffect : Effect
{
    [SerializeField]
    protected int m_accuracy = 50;

    [SerializeField]
    protected AimingType m_aimingType = AimingType.Status;

    /// <summary>
    /// When set, a failed roll queues a ResistResult; otherwise a failure queues nothing.
    /// </summary>
    [SerializeField]
    protected bool m_passResistResult = false;

    public virtual EnchantmentType enchantmentType
    {
        get { return EnchantmentType.None; }
    }

    /// <summary>
    /// Hook for subclasses to reshape the base accuracy; by default it returns the value unchanged.
    /// </summary>
    public virtual int _GetAccuracyValue(
        int initAccuracyValue,
        Entity source,
        ActiveAbility sourceAbility,
        Entity target,
        IVector2 targetPosition,
        int attenuation,
        int parameter)
    {
        return initAccuracyValue;
    }

    public int GetAccuracyValue(
        Entity source,
        ActiveAbility sourceAbility,
        Entity target,
        IVector2 targetPosition,
        int attenuation,
        int parameter)
    {
        // Percent chain, truncated at each step. Accuracy 50, offensive aiming 120, defensive
        // aiming 80, resistance 50 and attenuation 100 give 60, then 75, 37 and 37 before
        // AdjustAccuracy.
        int accuracyValue = _GetAccuracyValue(m_accuracy, source, sourceAbility, target,
            targetPosition, attenuation, parameter);

        accuracyValue = accuracyValue * CombatUtility.GetAimingValue(source, target,
            m_aimingType, CombatantRole.Offense, -1) / 100;

        accuracyValue = accuracyValue * 100 / CombatUtility.GetAimingValue
            (target, source, m_aimingType, CombatantRole.Defense,
                CombatUtility.GetSourceLevel(source));

        if (target.resistances != null)
        {
            accuracyValue = accuracyValue * target.resistances.
                GetResistanceValue(m_resistanceType) / 100;
        }

        accuracyValue = accuracyValue * attenuation / 100;
        accuracyValue = AiEvaluationUtility.AdjustAccuracy(accuracyValue);

        return accuracyValue;
    }

    public abstract int duration { get; }

    public override void Process(
        Entity source,
        ActiveAbility sourceAbility,
        Entity target,
        IVector2 targetPosition,
        int attenuation,
        int parameter)
    {
        // Set to Failed first, so a dead or unenchantable target and a missed roll all leave
        // Failed recorded.
        m_lastResolution = EffectResolution.Failed;

        if (!target.IsAlive() || target.enchantable == null)
            return;

        // The real roll uses m_accuracy shaped by _GetAccuracyValue, then scaled by attenuation; aiming and resistance are
        // handled inside ToHitRoll, not through GetAccuracyValue.
        int accuracyValue = _GetAccuracyValue(m_accuracy, source, sourceAbility, target,
            targetPosition, attenuation, parameter);
        accuracyValue = accuracyValue * attenuation / 100;

        if (CombatUtility.ToHitRoll(source, target,
            m_aimingType, m_resistanceType, accuracyValue))
        {
            Demon.QueueResult(new EnchantResult(source, target,
                duration, enchantmentType));
            m_lastResolution = EffectResolution.Success;
        }
        else if (m_passResistResult)
        {
            Demon.QueueResult(new ResistResult(source, target));
        }
    }
}
