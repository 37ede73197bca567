/*
 * Sets the damage of a wrapped DamageEffect by blending two configured powers according to the
 * target's current health percent. Each of the three entry points writes the computed power onto
 * m_baseDamageEffect and then delegates to it, so scoring, resolution and processing all see the
 * same power for the same target.
 */
using UnityEngine;

/*
Represents a damage effect whose power depends on the target's current health: it blends between the
no-health power and the full-health power according to the target's health percentage.
*/
[AddComponentMenu("Effect/Target Health Variant Damage Effect")]
public class TargetHealthVariantDamageEffect : Effect
{
    /// <summary>
    /// The wrapped effect whose power is overwritten on every call. It is used without a null
    /// check, so it must be assigned on the asset.
    /// </summary>
    [SerializeField] protected DamageEffect m_baseDamageEffect;
    /// <summary>
    /// The power at 0% health; it is also used outright when the target has no damageable
    /// component.
    /// </summary>
    [SerializeField] protected int m_noHealthPower;
    [SerializeField] protected int m_fullHealthPower;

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
        if (target.damageable == null)
            return m_noHealthPower;
        // A linear blend in which each term is truncated separately. With noHealth 200, fullHealth
        // 50 and 40% health, the terms are 200*60/100=120 and 50*40/100=20, giving 140. The two
        // truncations can leave the result one below the exact blend.
        return ((m_noHealthPower * (100 - target.damageable.percentHealth)) / 100) + ((m_fullHealthPower * target.damageable.percentHealth) / 100);
    }

    public override int EvaluateForAi(Entity source, ActiveAbility sourceAbility, Entity target, IVector2 targetPosition, int attenuation, int parameter)
    {
        // Power is set before scoring so the AI evaluates the damage for this particular target.
        m_baseDamageEffect.power = CalculatePower(target);
        return m_baseDamageEffect.EvaluateForAi(source, sourceAbility, target, targetPosition, attenuation, parameter);
    }

    public override Effect ResolveCompoundEffect(Entity source, ActiveAbility sourceAbility, Entity target, IVector2 targetPosition, int attenuation, int parameter)
    {
        // The same recomputation comes before compound resolution, so the resolved effect carries
        // the current power.
        m_baseDamageEffect.power = CalculatePower(target);
        return m_baseDamageEffect.ResolveCompoundEffect(source, sourceAbility, target, targetPosition, attenuation, parameter);
    }

    public override void Process(Entity source, ActiveAbility sourceAbility, Entity target, IVector2 targetPosition, int attenuation, int parameter)
    {
        // The wrapped effect applies the damage using this target's computed power.
        m_baseDamageEffect.power = CalculatePower(target);
        m_baseDamageEffect.Process(source, sourceAbility, target, targetPosition, attenuation, parameter);
    }
}
