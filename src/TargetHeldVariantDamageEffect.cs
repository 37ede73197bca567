/*
 * Picks one of four configured powers from how strongly the target is held and writes it onto a
 * wrapped DamageEffect before delegating scoring, compound resolution or processing to it. Only
 * the target's enchantable component is consulted; the source does not affect the power.
 */
using UnityEngine;

/*
Represents a damage effect whose power depends on how strongly the target is held (held level 1 to 3),
falling back to the not-held power otherwise.
*/
[AddComponentMenu("Effect/Target Held Variant Damage Effect")]
public class TargetHeldVariantDamageEffect : Effect
{
    /// <summary>
    /// The wrapped effect whose power is overwritten on every call. It is used without a null
    /// check, so it must be assigned.
    /// </summary>
    [SerializeField] protected DamageEffect m_baseDamageEffect;
    /// <summary>
    /// Used for non-enchantable targets and for any heldLevel other than 1, 2 or 3, including 0 and
    /// values above 3.
    /// </summary>
    [SerializeField] protected int m_notHeldPower;
    [SerializeField] protected int m_heldPower;
    [SerializeField] protected int m_heldPlusPower;
    [SerializeField] protected int m_heldPlusPlusPower;

    public override bool aggro { get { return true; } }
    public override bool buffing { get { return false; } }
    public override bool damaging { get { return true; } }
    public override bool debuffing { get { return false; } }
    public override bool directlyDamaging { get { return true; } }
    public override bool helpful { get { return false; } }
    public override bool hostile { get { return true; } }
    public override bool movement { get { return false; } }
    public override bool restorative { get { return false; } }

    public int CalculatePower(Entity target)
    {
        if (target.enchantable != null)
        {
            // Each level maps to exactly one power: heldLevel 2, for example, returns
            // m_heldPlusPower.
            if (target.enchantable.heldLevel == 1)
                return m_heldPower;
            if (target.enchantable.heldLevel == 2)
                return m_heldPlusPower;
            if (target.enchantable.heldLevel == 3)
                return m_heldPlusPlusPower;
        }
        return m_notHeldPower;
    }

    public override int EvaluateForAi(Entity source, ActiveAbility sourceAbility, Entity target, IVector2 targetPosition, int attenuation, int parameter)
    {
        // Power is set before scoring so the AI sees the held-level damage.
        m_baseDamageEffect.power = CalculatePower(target);
        return m_baseDamageEffect.EvaluateForAi(source, sourceAbility, target, targetPosition, attenuation, parameter);
    }

    public override Effect ResolveCompoundEffect(Entity source, ActiveAbility sourceAbility, Entity target, IVector2 targetPosition, int attenuation, int parameter)
    {
        // Recomputed before resolution for the same reason.
        m_baseDamageEffect.power = CalculatePower(target);
        return m_baseDamageEffect.ResolveCompoundEffect(source, sourceAbility, target, targetPosition, attenuation, parameter);
    }

    public override void Process(Entity source, ActiveAbility sourceAbility, Entity target, IVector2 targetPosition, int attenuation, int parameter)
    {
        // The wrapped damage effect is processed with the power for the target's current held
        // level.
        m_baseDamageEffect.power = CalculatePower(target);
        m_baseDamageEffect.Process(source, sourceAbility, target, targetPosition, attenuation, parameter);
    }
}
