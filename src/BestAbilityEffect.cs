/*
 * Picks, from a list of abilities, the one whose own AI evaluation is highest at the target
 * position, and uses it directly. EvaluateForAi reports that highest score, and Process recomputes
 * the same ranking. The two therefore agree on the choice as long as the ability evaluations
 * return the same values. Classification flags are true when any listed ability has them.
 */
using UnityEngine;
using System.Collections.Generic;

[AddComponentMenu("Effect/Best Ability Effect")]
public class BestAbilityEffect : Effect
{
    [SerializeField]
    private List<ActiveAbility> m_abilities;

    /// <summary>
    /// Each flag is a logical OR over the abilities, so an empty list reports false.
    /// </summary>
    public override bool aggro
    {
        get
        {
            foreach (ActiveAbility ability in m_abilities)
            {
                if (ability.aggro)
                    return true;
            }
            return false;
        }
    }

    public override bool buffing
    {
        get
        {
            foreach (ActiveAbility ability in m_abilities)
            {
                if (ability.buffing)
                    return true;
            }
            return false;
        }
    }

    public override bool damaging
    {
        get
        {
            foreach (ActiveAbility ability in m_abilities)
            {
                if (ability.damaging)
                    return true;
            }
            return false;
        }
    }

    public override bool debuffing
    {
        get
        {
            foreach (ActiveAbility ability in m_abilities)
            {
                if (ability.debuffing)
                    return true;
            }
            return false;
        }
    }

    public override bool directlyDamaging
    {
        get { return false; }
    }

    public override bool helpful
    {
        get
        {
            foreach (ActiveAbility ability in m_abilities)
            {
                if (ability.helpful)
                    return true;
            }
            return false;
        }
    }

    public override bool hostile
    {
        get
        {
            foreach (ActiveAbility ability in m_abilities)
            {
                if (ability.hostile)
                    return true;
            }
            return false;
        }
    }

    public override bool movement
    {
        get
        {
            foreach (ActiveAbility ability in m_abilities)
            {
                if (ability.movement)
                    return true;
            }
            return false;
        }
    }

    public override bool restorative
    {
        get
        {
            foreach (ActiveAbility ability in m_abilities)
            {
                if (ability.restorative)
                    return true;
            }
            return false;
        }
    }

    public override int EvaluateForAi(
        Entity source,
        ActiveAbility sourceAbility,
        Entity target,
        IVector2 targetPosition,
        int attenuation,
        int parameter)
    {
        // An empty list scores 0 rather than int.MinValue.
        if (m_abilities.Count == 0)
            return 0;

        // Starting at int.MinValue means any real score, even a negative one, replaces it.
        int maxEval = int.MinValue;
        foreach (ActiveAbility ability in m_abilities)
        {
            // Scoring uses targetPosition, the same position that Process uses, so both rank
            // abilities alike.
            int abilityEval = ability.EvaluateForAi(source, targetPosition, parameter);
            if (abilityEval > maxEval)
            {
                maxEval = abilityEval;
            }
        }

        return maxEval;
    }

    public override void Process(
        Entity source,
        ActiveAbility sourceAbility,
        Entity target,
        IVector2 targetPosition,
        int attenuation,
        int parameter)
    {
        if (m_abilities.Count == 0)
            return;

        int maxEval = int.MinValue;
        ActiveAbility bestAbility = null;
        foreach (ActiveAbility ability in m_abilities)
        {
            // The parameter is passed through to each ability, while target, sourceAbility and
            // attenuation play no part in the choice.
            int abilityEval = ability.EvaluateForAi(source, targetPosition, parameter);
            // The strict comparison keeps the first of several tied abilities.
            if (abilityEval > maxEval)
            {
                maxEval = abilityEval;
                bestAbility = ability;
            }
        }

        // This stays null only if every ability scores int.MinValue, in which case nothing is
        // used.
        if (bestAbility != null)
        {
            // The chosen ability runs immediately, not through the result queue, with the same
            // position and parameter that ranked it.
            bestAbility.Use(source, targetPosition, parameter);
        }
    }
}
