/*
 * Heals through a configured HealEffect whose power is scaled by the user's own health, not the
 * target's. CalculatePower blends two configured powers by the source's health percentage, and
 * each override writes that power to the shared base effect before delegating. EvaluateForAi also
 * damps the base score when the blended power is low compared with the larger configured power.
 */
using UnityEngine;

[AddComponentMenu("Effect/User Health Variant Heal Effect")]
public class UserHealthVariantHealEffect : Effect
{
  [SerializeField] protected HealEffect m_baseHealEffect;
  [SerializeField] protected int m_noHealthPower;
  [SerializeField] protected int m_fullHealthPower;

  public override bool aggro { get { return false; } }
  public override bool buffing { get { return false; } }
  public override bool damaging { get { return false; } }
  public override bool debuffing { get { return false; } }
  public override bool directlyDamaging { get { return false; } }
  public override bool helpful { get { return true; } }
  public override bool hostile { get { return false; } }
  public override bool movement { get { return false; } }
  public override bool restorative { get { return true; } }

  public int CalculatePower(Entity source)
  {
    // Sources with no damageable component get the no-health power outright.
    if(source.damageable == null)
    {
      return m_noHealthPower;
    }

    // Linear blend from m_noHealthPower at 0% to m_fullHealthPower at 100%, with each term
    // truncated separately: with 40, 10 and 75% health, 40*25/100=10 plus 10*75/100=7 gives 17.
    return (m_noHealthPower * (100 - source.damageable.percentHealth)) / (100) +
           (m_fullHealthPower * (source.damageable.percentHealth)) / (100);
  }

  public override int EvaluateForAi(Entity source,
                                    ActiveAbility sourceAbility,
                                    Entity target,
                                    IVector2 targetPosition,
                                    int attenuation,
                                    int parameter)
  {
    m_baseHealEffect.power = CalculatePower(source);
    int utility = m_baseHealEffect.EvaluateForAi(source, sourceAbility, target, targetPosition, attenuation, parameter);
    // Scores of one million or more skip the damping.
    if(utility < 1000000)
    {
      int maxAmount = Mathf.Max(m_noHealthPower, m_fullHealthPower);
      // This is power as a percent of the larger configured power, not actual health; power 17 out
      // of a maximum of 40 gives 42, so the score is multiplied by 67/100.
      int percentHealth = (m_baseHealEffect.power * 100) / maxAmount;
      if(percentHealth <= 50)
      {
        utility = (utility * (25 + percentHealth)) / 100;
      }
    }
    return utility;
  }

  public override Effect ResolveCompoundEffect(Entity source,
                                               ActiveAbility sourceAbility,
                                               Entity target,
                                               IVector2 targetPosition,
                                               int attenuation,
                                               int parameter)
  {
    m_baseHealEffect.power = CalculatePower(source);
    return m_baseHealEffect.ResolveCompoundEffect(source, sourceAbility, target, targetPosition, attenuation, parameter);
  }

  public override void Process(Entity source,
                               ActiveAbility sourceAbility,
                               Entity target,
                               IVector2 targetPosition,
                               int attenuation,
                               int parameter)
  {
    m_baseHealEffect.power = CalculatePower(source);
    m_baseHealEffect.Process(source, sourceAbility, target, targetPosition, attenuation, parameter);
  }
}
