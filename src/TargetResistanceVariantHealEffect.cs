/*
 * Sets the power of a wrapped HealEffect from the target's resistance level to one configured
 * resistance type, then delegates scoring, compound resolution and processing to it. As in the
 * damage variants, the power is written onto the wrapped component before every delegated call, so
 * it always matches the target currently being considered.
 */
using UnityEngine;

/*
Represents a healing effect whose power depends on the target's resistance level (immune, resistant, normal or weak)
to a configured resistance type.
*/
[AddComponentMenu("Effect/Target Resistance Variant Heal Effect")]
public class TargetResistanceVariantHealEffect : Effect
{
    /// <summary>
    /// The wrapped heal whose power is overwritten on every call. It is used without a null check,
    /// so it must be assigned.
    /// </summary>
    [SerializeField] protected HealEffect m_baseHealEffect;
    /// <summary>
    /// The resistance type looked up on the target, used only to choose which power applies.
    /// </summary>
    [SerializeField] protected ResistanceType m_checkedResistanceType;
    [SerializeField] protected int m_immunePower;
    [SerializeField] protected int m_resistantPower;
    [SerializeField] protected int m_normalPower;
    [SerializeField] protected int m_weakPower;

    public override bool aggro { get { return false; } }
    public override bool buffing { get { return false; } }
    public override bool damaging { get { return false; } }
    public override bool debuffing { get { return false; } }
    public override bool directlyDamaging { get { return false; } }
    public override bool helpful { get { return true; } }
    public override bool hostile { get { return false; } }
    public override bool movement { get { return false; } }
    public override bool restorative { get { return true; } }

    public int CalculatePower(Entity target)
    {
        // A target without a resistances component is treated as Normal.
        if (target.resistances == null)
            return m_normalPower;

        // For example, a target Weak to the checked type heals for m_weakPower.
        switch (target.resistances.GetResistanceLevel(m_checkedResistanceType))
        {
            case ResistanceLevel.Immune:
                return m_immunePower;
            case ResistanceLevel.Resistant:
                return m_resistantPower;
            case ResistanceLevel.Normal:
                return m_normalPower;
            case ResistanceLevel.Weak:
                return m_weakPower;
            // Any level outside the four listed also falls back to the normal power.
            default:
                return m_normalPower;
        }
    }

    public override int EvaluateForAi(Entity source, ActiveAbility sourceAbility, Entity target, IVector2 targetPosition, int attenuation, int parameter)
    {
        // Power is set before scoring so the AI values the heal at the target's resistance-based
        // amount.
        m_baseHealEffect.power = CalculatePower(target);
        return m_baseHealEffect.EvaluateForAi(source, sourceAbility, target, targetPosition, attenuation, parameter);
    }

    public override Effect ResolveCompoundEffect(Entity source, ActiveAbility sourceAbility, Entity target, IVector2 targetPosition, int attenuation, int parameter)
    {
        // Recomputed before compound resolution.
        m_baseHealEffect.power = CalculatePower(target);
        return m_baseHealEffect.ResolveCompoundEffect(source, sourceAbility, target, targetPosition, attenuation, parameter);
    }

    public override void Process(Entity source, ActiveAbility sourceAbility, Entity target, IVector2 targetPosition, int attenuation, int parameter)
    {
        // The wrapped heal is processed with the resistance-based power.
        m_baseHealEffect.power = CalculatePower(target);
        m_baseHealEffect.Process(source, sourceAbility, target, targetPosition, attenuation, parameter);
    }
}
