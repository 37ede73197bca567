/*
 * Wraps a list of effects and, when processed, runs only the one that scores highest in AI
 * evaluation against the current source, target and position. ResolveCompoundEffect makes that
 * choice and Process delegates to it. EvaluateForAi reports the winning score, so the AI rates
 * this wrapper as its best member. Null entries are skipped throughout, and most classification
 * flags are true when any non-null member has them.
 */
using UnityEngine;
using System.Collections.Generic;

[AddComponentMenu("Effect/Best Effect")]
public class BestEffect : Effect
{
    /// <summary>
    /// Order matters only for ties: the earliest of several equally scored effects wins.
    /// </summary>
    [SerializeField]
    private List<Effect> m_effects = new List<Effect>();

    public override bool aggro
    {
        get
        {
            foreach (Effect effect in m_effects)
            {
                if (effect != null && effect.aggro)
                    return true;
            }
            return false;
        }
    }

    public override bool buffing
    {
        get
        {
            foreach (Effect effect in m_effects)
            {
                if (effect != null && effect.buffing)
                    return true;
            }
            return false;
        }
    }

    public override bool damaging
    {
        get
        {
            foreach (Effect effect in m_effects)
            {
                if (effect != null && effect.damaging)
                    return true;
            }
            return false;
        }
    }

    public override bool debuffing
    {
        get
        {
            foreach (Effect effect in m_effects)
            {
                if (effect != null && effect.debuffing)
                    return true;
            }
            return false;
        }
    }

    public override bool directlyDamaging
    {
        get
        {
            foreach (Effect effect in m_effects)
            {
                if (effect != null && effect.directlyDamaging)
                    return true;
            }
            return false;
        }
    }

    public override bool helpful
    {
        get
        {
            foreach (Effect effect in m_effects)
            {
                if (effect != null && effect.helpful)
                    return true;
            }
            return false;
        }
    }

    public override bool hostile
    {
        get
        {
            foreach (Effect effect in m_effects)
            {
                if (effect != null && effect.hostile)
                    return true;
            }
            return false;
        }
    }

    public override bool movement
    {
        get
        {
            foreach (Effect effect in m_effects)
            {
                if (effect != null && effect.movement)
                    return true;
            }
            return false;
        }
    }

    public override bool restorative
    {
        get
        {
            foreach (Effect effect in m_effects)
            {
                if (effect != null && !effect.restorative)
                    return false;
            }
            return true;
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
        // An empty list scores 0, but a list holding only null entries returns int.MinValue,
        // because nothing replaces the starting value.
        if (m_effects.Count == 0)
            return 0;

        int maxEval = int.MinValue;
        foreach (Effect effect in m_effects)
        {
            if (effect != null)
            {
                // Members are always scored with parameter 0, whatever parameter this call
                // received.
                int effectEval = effect.EvaluateForAi(
                    source, sourceAbility, target,
                    targetPosition, attenuation, 0);

                if (effectEval > maxEval)
                {
                    maxEval = effectEval;
                }
            }
        }

        return maxEval;
    }

    /// <summary>
    /// Returns the chosen member, or this wrapper itself when the list is empty or no non-null
    /// member scores above int.MinValue; Process treats a return of this as nothing to run.
    /// </summary>
    public override Effect ResolveCompoundEffect(
        Entity source,
        ActiveAbility sourceAbility,
        Entity target,
        IVector2 targetPosition,
        int attenuation,
        int parameter)
    {
        if (m_effects.Count == 0)
            return this;

        int maxEval = int.MinValue;
        Effect bestEffect = this;
        foreach (Effect effect in m_effects)
        {
            if (effect == null)
                continue;

            // Scoring here matches EvaluateForAi, including the parameter of 0, so the member that
            // runs is the one whose score was reported.
            int effectEval = effect.EvaluateForAi(
                source, sourceAbility, target,
                targetPosition, attenuation, 0);

            if (effectEval > maxEval)
            {
                maxEval = effectEval;
                bestEffect = effect;
            }
        }

        return bestEffect;
    }

    public override void Process(
        Entity source,
        ActiveAbility sourceAbility,
        Entity target,
        IVector2 targetPosition,
        int attenuation,
        int parameter)
    {
        Effect effect = ResolveCompoundEffect(source, sourceAbility, target,
            targetPosition, attenuation, parameter);

        // Skipping the self case is required: calling Process on this would resolve to this again
        // and recurse without end.
        if (effect != this)
        {
            // The chosen member gets the original parameter, not the 0 used for scoring.
            effect.Process(source, sourceAbility, target,
                targetPosition, attenuation, parameter);
        }
    }
}
