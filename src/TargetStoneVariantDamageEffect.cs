/*
 * Wraps a configured DamageEffect and picks its power from whether the target carries the Stone
 * enchantment. CalculatePower makes the choice, and each of EvaluateForAi, ResolveCompoundEffect
 * and Process writes that power onto the shared base effect before delegating to it with the same
 * arguments. The base effect's power therefore holds whatever was set for the last target passed
 * through any of them.
 */
using UnityEngine;

[AddComponentMenu("Effect/Target Stone Variant Damage Effect")]
public class TargetStoneVariantDamageEffect : Effect
{
  /// <summary>
  /// Effect that does the real work; its power field is overwritten on every call here, so the
  /// power configured on it directly is replaced before each delegation.
  /// </summary>
  [SerializeField] protected DamageEffect m_baseDamageEffect;
  [SerializeField] protected int m_notStonePower;
  [SerializeField] protected int m_stonePower;

  public override bool aggro { get { return true; } }
  public override bool buffing { get { return false; } }
  public override bool damaging { get { return true; } }
  public override bool debuffing { get { return false; } }
  public override bool directlyDamaging { get { return true; } }
  public override bool helpful { get { return false; } }
  public override bool hostile { get { return true; } }
  public override bool movement { get { return false; } }
  public override bool restorative { get { return false; } }

  /// <summary>
  /// A target with no enchantable component is checked for null first and counts as not stoned, so
  /// it gets m_notStonePower.
  /// </summary>
  public int CalculatePower(Entity target)
  {
    if(target.enchantable == null || !target.enchantable.HasEnchantment(EnchantmentType.Stone))
    {
      return m_notStonePower;
    }
    return m_stonePower;
  }

  public override int EvaluateForAi(Entity source,
                                    ActiveAbility sourceAbility,
                                    Entity target,
                                    IVector2 targetPosition,
                                    int attenuation,
                                    int parameter)
  {
    // Set before delegating so the base effect sees this target's power rather than one left over
    // from an earlier call.
    m_baseDamageEffect.power = CalculatePower(target);
    return m_baseDamageEffect.EvaluateForAi(source, sourceAbility, target, targetPosition, attenuation, parameter);
  }

  public override Effect ResolveCompoundEffect(Entity source,
                                               ActiveAbility sourceAbility,
                                               Entity target, 
                                               IVector2 targetPosition,
                                               int attenuation,
                                               int parameter)
  {
    m_baseDamageEffect.power = CalculatePower(target);
    return m_baseDamageEffect.ResolveCompoundEffect(source, sourceAbility, target, targetPosition, attenuation, parameter);
  }

  public override void Process(Entity source, 
                               ActiveAbility sourceAbility,
                               Entity target, 
                               IVector2 targetPosition, 
                               int attenuation,
                               int parameter)
  {
    m_baseDamageEffect.power = CalculatePower(target);
    m_baseDamageEffect.Process(source, sourceAbility, target, targetPosition, attenuation, parameter);
  }
}
