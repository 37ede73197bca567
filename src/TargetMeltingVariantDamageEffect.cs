/*
 * Gives a wrapped DamageEffect one of two powers depending on whether the target carries the
 * Melting enchantment, writing the power before each delegated call. Scoring, compound resolution
 * and processing therefore all use the power that matches the target's state at the moment of the
 * call.
 */
using UnityEngine;

/*
Represents a damage effect whose power depends on whether the target has the "melting" enchantment.
*/
[AddComponentMenu("Effect/Target Melting Variant Damage Effect")]
public class TargetMeltingVariantDamageEffect : Effect
{
    /// <summary>
    /// The wrapped effect whose power is overwritten on every call. It is used without a null
    /// check, so it must be assigned on the asset.
    /// </summary>
    [SerializeField] protected DamageEffect m_baseDamageEffect;
    /// <summary>
    /// Used both for non-enchantable targets and for targets without Melting.
    /// </summary>
    [SerializeField] protected int m_notMeltingPower;
    [SerializeField] protected int m_MeltingPower;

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
        // The null check comes first, so HasEnchantment is only called on an existing enchantable
        // component.
        if (target.enchantable == null || !target.enchantable.HasEnchantment(EnchantmentType.Melting))
        {
            return m_notMeltingPower;
        }
        return m_MeltingPower;
    }

    public override int EvaluateForAi(Entity source, ActiveAbility sourceAbility, Entity target, IVector2 targetPosition, int attenuation, int parameter)
    {
        // Power is set before scoring so the AI compares melting and non-melting targets
        // correctly.
        m_baseDamageEffect.power = CalculatePower(target);
        return m_baseDamageEffect.EvaluateForAi(source, sourceAbility, target, targetPosition, attenuation, parameter);
    }

    public override Effect ResolveCompoundEffect(Entity source, ActiveAbility sourceAbility, Entity target, IVector2 targetPosition, int attenuation, int parameter)
    {
        // Recomputed before compound resolution.
        m_baseDamageEffect.power = CalculatePower(target);
        return m_baseDamageEffect.ResolveCompoundEffect(source, sourceAbility, target, targetPosition, attenuation, parameter);
    }

    public override void Process(Entity source, ActiveAbility sourceAbility, Entity target, IVector2 targetPosition, int attenuation, int parameter)
    {
        // The wrapped damage effect is processed with the power matching the target's current
        // melting state.
        m_baseDamageEffect.power = CalculatePower(target);
        m_baseDamageEffect.Process(source, sourceAbility, target, targetPosition, attenuation, parameter);
    }
}
