/*
 * Turns the number of electricity abilities the source has learned into a refresh amount and hands
 * it to a wrapped RefreshEffect, which does the real scoring, compound resolution and processing.
 * Each of the three entry points first writes the amount onto m_baseRefreshEffect and then
 * delegates, so the wrapped effect sees the current caller's source. The amount stays written on
 * that referenced component after the call returns.
 */
using UnityEngine;

/*
Represents a refresh effect whose amount depends on the electricity-type abilities learned by the source.
This effect contains a positive integer that denotes how much is refreshed per electricity ability.
*/
[AddComponentMenu("Effect/Source Elec Ability Variant Refresh Effect")]
public class SourceElecAbilityVariantRefreshEffect : Effect
{
    /// <summary>
    /// The wrapped effect whose amount is overwritten on every call. It is used without a null
    /// check, so it must be assigned on the asset.
    /// </summary>
    [SerializeField] protected RefreshEffect m_baseRefreshEffect;
    /// <summary>
    /// Amount added per electricity ability: three such abilities at the default of 10 give 30.
    /// </summary>
    [SerializeField] protected int m_StaminaPerAbility = 10;

    public override bool aggro { get { return false; } }
    public override bool buffing { get { return false; } }
    public override bool damaging { get { return false; } }
    public override bool debuffing { get { return false; } }
    public override bool directlyDamaging { get { return false; } }
    public override bool helpful { get { return true; } }
    public override bool hostile { get { return false; } }
    public override bool movement { get { return false; } }
    public override bool restorative { get { return false; } }

    // Calculates the refresh amount from the learned electricity abilities.
    public int CalculatePower(Entity source)
    {
        // A source with no ability set gets no refresh at all.
        if (source.abilitySet == null)
            return 0;

        int power = 0;
        foreach (Ability ability in source.abilitySet.GetAllLearnedAbilities())
        {
            // Only abilities whose resistanceType is Electricity count; every other learned
            // ability adds nothing.
            if (ability.resistanceType == ResistanceType.Electricity)
            {
                power += m_StaminaPerAbility;
            }
            
         }
         return power;
    }

    public override int EvaluateForAi(Entity source, ActiveAbility sourceAbility, Entity target, IVector2 targetPosition, int attenuation, int parameter)
    {
        // The amount is set before delegating so that the AI score reflects this source's total
        // rather than a value left over from a previous call.
        m_baseRefreshEffect.amount = CalculatePower(source);
        return m_baseRefreshEffect.EvaluateForAi(source, sourceAbility, target, targetPosition, attenuation, parameter);
    }

    public override Effect ResolveCompoundEffect(Entity source, ActiveAbility sourceAbility, Entity target, IVector2 targetPosition, int attenuation, int parameter)
    {
        // The same recomputation comes before resolving, so the resolved effect carries the
        // current amount.
        m_baseRefreshEffect.amount = CalculatePower(source);
        return m_baseRefreshEffect.ResolveCompoundEffect(source, sourceAbility, target, targetPosition, attenuation, parameter);
    }

    public override void Process(Entity source, ActiveAbility sourceAbility, Entity target, IVector2 targetPosition, int attenuation, int parameter)
    {
        // The wrapped effect is processed with the freshly computed amount and unchanged
        // arguments.
        m_baseRefreshEffect.amount = CalculatePower(source);
        m_baseRefreshEffect.Process(source, sourceAbility, target, targetPosition, attenuation, parameter);
    }
}
