/*
 * Uses another ability automatically on positions chosen by a configurable targeting method, and
 * scores that use for the AI. EvaluateForAi and Process build the same candidate list: the
 * original position, the target entity's position, or the positions of every visible character.
 * That list can be narrowed to the source ability's target area and to cells holding its
 * applicable targets. Each candidate is kept only if the ability can be used there, and is scored
 * with the ability's own AI evaluation. Process picks one or more positions from those scores,
 * then either uses the ability at once or queues the use.
 */
using UnityEngine;
using System.Collections.Generic;

[AddComponentMenu("Effect/Auto Ability Effect")]
public class AutoAbilityEffect : Effect
{
    [SerializeField]
    private ActiveAbility m_ability = null;

    [SerializeField]
    private AutoAbilityTargetMethod m_targetMethod;

    /// <summary>
    /// When set and a source ability exists, candidates must lie inside that ability's target area
    /// around the original position.
    /// </summary>
    [SerializeField]
    private bool m_restrictToAbilityTargetArea = false;

    /// <summary>
    /// When set, candidates are cut down to the positions of entities the source ability would
    /// affect, kept in that entity order.
    /// </summary>
    [SerializeField]
    private bool m_restrictToAbilityApplicableTargets = false;

    /// <summary>
    /// Random methods only: a used position leaves the pool, so later repetitions pick other
    /// targets until the pool runs out.
    /// </summary>
    [SerializeField]
    private bool m_preventTargetReuse = false;

    /// <summary>
    /// When set, each use becomes a queued UseAbilityResult instead of running inside this Process
    /// call.
    /// </summary>
    [SerializeField]
    private bool m_delayUsage = false;

    /// <summary>
    /// Process repeats a random count within this inclusive range; the AI score uses the truncated
    /// midpoint instead.
    /// </summary>
    [SerializeField]
    private int m_minimumTimesToUse = 1;

    [SerializeField]
    private int m_maximumTimesToUse = 1;

    /// <summary>
    /// Each classification flag forwards to the wrapped ability and is false when no ability is
    /// assigned.
    /// </summary>
    public override bool aggro
    {
        get
        {
            if (m_ability == null)
                return false;

            return m_ability.aggro;
        }
    }

    public override bool buffing
    {
        get
        {
            if (m_ability == null)
                return false;

            return m_ability.buffing;
        }
    }

    public override bool damaging
    {
        get
        {
            if (m_ability == null)
                return false;

            return m_ability.damaging;
        }
    }

    public override bool debuffing
    {
        get
        {
            if (m_ability == null)
                return false;

            return m_ability.debuffing;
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
            if (m_ability == null)
                return false;

            return m_ability.helpful;
        }
    }

    public override bool hostile
    {
        get
        {
            if (m_ability == null)
                return false;

            return m_ability.hostile;
        }
    }

    public override bool movement
    {
        get
        {
            if (m_ability == null)
                return false;

            return m_ability.movement;
        }
    }

    public override bool restorative
    {
        get
        {
            if (m_ability == null)
                return false;

            return m_ability.restorative;
        }
    }

    public AutoAbilityTargetMethod targetMethod
    {
        get { return m_targetMethod; }
    }

    public override int EvaluateForAi(
        Entity source,
        ActiveAbility sourceAbility,
        Entity target,
        IVector2 targetPosition,
        int attenuation,
        int parameter)
    {
        // This stays empty unless area restriction applies, and an empty list turns off the area
        // check in the scoring loop below.
        LinkedList<Cell> targetArea = new LinkedList<Cell>();
        LinkedList<IVector2> targetAreaPositions = new LinkedList<IVector2>();
        if (m_restrictToAbilityTargetArea && sourceAbility != null)
        {
            targetArea = sourceAbility.GetTargetArea(source, targetPosition);
            foreach (Cell c in targetArea)
            {
                targetAreaPositions.AddLast(c.position);
            }
        }

        LinkedList<IVector2> abilityTargetPositions = new LinkedList<IVector2>();
        if (m_targetMethod == AutoAbilityTargetMethod.UseOriginal)
        {
            abilityTargetPositions.AddLast(targetPosition);
        }
        else if (m_targetMethod == AutoAbilityTargetMethod.UseTargetEntity
            || m_targetMethod == AutoAbilityTargetMethod.UseTargetEntityIfGood)
        {
            abilityTargetPositions.AddLast(target.position);
        }
        else
        {
            // Any other method scans every character the source can see.
            LinkedList<Character> visibleCharacters = source.sightTracker.GetAllVisibleCharacters();
            foreach (Character testTarget in visibleCharacters)
            {
                if (m_restrictToAbilityTargetArea &&
                    !targetAreaPositions.Contains(testTarget.position))
                {
                    continue;
                }

                abilityTargetPositions.AddLast(testTarget.position);
            }
        }

        if (m_restrictToAbilityApplicableTargets && sourceAbility != null)
        {
            LinkedList<Entity> targetAreaEntities = sourceAbility.GetTargetEntities(source, targetPosition);
            LinkedList<IVector2> goodPositions = new LinkedList<IVector2>();
            foreach (Entity e in targetAreaEntities)
            {
                if (abilityTargetPositions.Contains(e.position))
                {
                    goodPositions.AddLast(e.position);
                }
            }
            abilityTargetPositions = goodPositions;
        }

        // Starts at -1 so that a candidate scoring 0 still registers; with no usable candidate it
        // stays -1, and the Max below turns that into 0.
        int highestEval = -1;
        int totalEval = 0;
        foreach (IVector2 testPosition in abilityTargetPositions)
        {
            // This filters only when an area was built; without restriction every candidate
            // passes.
            if (targetAreaPositions.Count > 0 && !targetAreaPositions.Contains(testPosition))
                continue;

            if (!m_ability.CanUse(source, testPosition, 0, false))
                continue;

            int currentEval = m_ability.EvaluateForAi(source, testPosition, 0);
            // A negative score vetoes the whole effect for every method except UseOriginal and
            // UseGoodRandom, returning -10000 at once even if other candidates score well.
            if (currentEval < 0 &&
                m_targetMethod != AutoAbilityTargetMethod.UseOriginal &&
                m_targetMethod != AutoAbilityTargetMethod.UseGoodRandom)
            {
                return -10000;
            }

            if (currentEval > highestEval)
            {
                highestEval = currentEval;
            }

            // Negative scores add nothing to the total, but their candidates still count in the
            // random average's divisor.
            if (currentEval >= 0)
            {
                totalEval += currentEval;
            }
        }

        // Midpoint of the repeat range, truncated: a minimum of 1 and a maximum of 4 give 2.
        int iterationCount = (m_minimumTimesToUse + m_maximumTimesToUse) / 2;

        switch (m_targetMethod)
        {
            // Fixed-target methods and the best-target method score the top candidate times the
            // expected repeat count, floored at 0.
            case AutoAbilityTargetMethod.UseOriginal:
            case AutoAbilityTargetMethod.UseTargetEntity:
            {
                return Mathf.Max(0, highestEval * iterationCount);
            }
            case AutoAbilityTargetMethod.UseTargetEntityIfGood:
            case AutoAbilityTargetMethod.UseBest:
            {
                return Mathf.Max(0, highestEval * iterationCount);
            }
            case AutoAbilityTargetMethod.UseGoodRandom:
            case AutoAbilityTargetMethod.UseRandom:
            {
                // Random methods score the expected value of a random pick: the sum of
                // non-negative scores divided by all candidates, including unusable ones. Four
                // candidates with usable scores 30 and 50 and a midpoint of 2 give 80 / 4 * 2 =
                // 40. With no candidates the total is 0, so this branch returns 0.
                if (abilityTargetPositions.Count == 0)
                {
                    return totalEval * iterationCount;
                }
                else
                {
                    return (totalEval / abilityTargetPositions.Count) * iterationCount;
                }
            }
            default:
            {
                return 0;
            }
        }
    }

    public override void Process(
        Entity source,
        ActiveAbility sourceAbility,
        Entity target,
        IVector2 targetPosition,
        int attenuation,
        int parameter)
    {
        // Candidate building repeats EvaluateForAi step for step, so the positions acted on are
        // drawn from the same set that was scored.
        LinkedList<Cell> targetArea = new LinkedList<Cell>();
        LinkedList<IVector2> targetAreaPositions = new LinkedList<IVector2>();
        if (m_restrictToAbilityTargetArea && sourceAbility != null)
        {
            targetArea = sourceAbility.GetTargetArea(source, targetPosition);
            foreach (Cell c in targetArea)
            {
                targetAreaPositions.AddLast(c.position);
            }
        }

        LinkedList<IVector2> abilityTargetPositions = new LinkedList<IVector2>();
        if (m_targetMethod == AutoAbilityTargetMethod.UseOriginal)
        {
            abilityTargetPositions.AddLast(targetPosition);
        }
        else if (m_targetMethod == AutoAbilityTargetMethod.UseTargetEntity
            || m_targetMethod == AutoAbilityTargetMethod.UseTargetEntityIfGood)
        {
            abilityTargetPositions.AddLast(target.position);
        }
        else
        {
            LinkedList<Character> visibleCharacters = source.sightTracker.GetAllVisibleCharacters();
            foreach (Character testTarget in visibleCharacters)
            {
                if (m_restrictToAbilityTargetArea &&
                    !targetAreaPositions.Contains(testTarget.position))
                {
                    continue;
                }

                abilityTargetPositions.AddLast(testTarget.position);
            }
        }

        if (m_restrictToAbilityApplicableTargets && sourceAbility != null)
        {
            LinkedList<Entity> targetAreaEntities = sourceAbility.GetTargetEntities(source, targetPosition);
            LinkedList<IVector2> goodPositions = new LinkedList<IVector2>();
            foreach (Entity e in targetAreaEntities)
            {
                if (abilityTargetPositions.Contains(e.position))
                {
                    goodPositions.AddLast(e.position);
                }
            }
            abilityTargetPositions = goodPositions;
        }

        int highestEval = -1;
        // The pair (-1, -1) marks that no position has been chosen yet; the use branches test it
        // before acting.
        IVector2 highestEvalPosition = new IVector2(-1, -1);
        List<IVector2> goodPositionsList = new List<IVector2>(abilityTargetPositions.Count);
        foreach (IVector2 testPosition in abilityTargetPositions)
        {
            if (targetAreaPositions.Count > 0 && !targetAreaPositions.Contains(testPosition))
                continue;

            if (!m_ability.CanUse(source, testPosition, 0, false))
                continue;

            int currentEval = m_ability.EvaluateForAi(source, testPosition, 0);
            // Strictly higher scores win, so ties keep the earlier candidate. For UseOriginal and
            // UseTargetEntity, the second clause takes the first usable candidate even when its
            // score is below -1, so these methods act on any usable position.
            if (currentEval > highestEval ||
                (highestEval == -1 &&
                (m_targetMethod == AutoAbilityTargetMethod.UseOriginal
                || m_targetMethod == AutoAbilityTargetMethod.UseTargetEntity)))
            {
                highestEval = currentEval;
                highestEvalPosition = testPosition;
            }

            // The random pool holds positions with positive scores, except under UseRandom, which
            // takes every usable candidate whatever its score.
            if (currentEval > 0 || m_targetMethod == AutoAbilityTargetMethod.UseRandom)
            {
                goodPositionsList.Add(testPosition);
            }
        }

        // Unity's integer Random.Range excludes its upper bound, hence the +1: a range of 1 to 3
        // yields 1, 2 or 3 uses.
        int iterationCount = Random.Range(m_minimumTimesToUse, m_maximumTimesToUse + 1);
        for (int i = 1; i <= iterationCount; i++)
        {
            switch (m_targetMethod)
            {
                case AutoAbilityTargetMethod.UseOriginal:
                case AutoAbilityTargetMethod.UseTargetEntity:
                case AutoAbilityTargetMethod.UseTargetEntityIfGood:
                {
                    // This break leaves only the switch, so each later repetition runs the same
                    // check and also does nothing.
                    if (m_targetMethod == AutoAbilityTargetMethod.UseTargetEntityIfGood
                        && highestEval <= 0)
                    {
                        break;
                    }

                    // Fixed-target methods use the same chosen position on every repetition.
                    if (highestEvalPosition.x != -1 && highestEvalPosition.y != -1)
                    {
                        if (m_delayUsage)
                        {
                            Demon.QueueResult(new UseAbilityResult(m_ability, source, highestEvalPosition, 0, null));
                        }
                        else
                        {
                            m_ability.Use(source, highestEvalPosition, 0);
                        }
                    }
                    break;
                }
                case AutoAbilityTargetMethod.UseBest:
                {
                    // UseBest, unlike UseOriginal and UseTargetEntity, needs a positive best score
                    // before it acts.
                    if (highestEvalPosition.x != -1 && highestEvalPosition.y != -1
                        && highestEval > 0)
                    {
                        if (m_delayUsage)
                        {
                            Demon.QueueResult(new UseAbilityResult(m_ability, source, highestEvalPosition, 0, null));
                        }
                        else
                        {
                            m_ability.Use(source, highestEvalPosition, 0);
                        }
                    }
                    break;
                }
                case AutoAbilityTargetMethod.UseGoodRandom:
                case AutoAbilityTargetMethod.UseRandom:
                {
                    if (goodPositionsList.Count > 0)
                    {
                        // Uniform pick from the pool; without reuse prevention the same position
                        // can be chosen again.
                        IVector2 randomPosition = goodPositionsList[Random.Range(0, goodPositionsList.Count)];
                        if (m_delayUsage)
                        {
                            Demon.QueueResult(new UseAbilityResult(m_ability, source, randomPosition, 0, null));
                        }
                        else
                        {
                            m_ability.Use(source, randomPosition, 0);
                        }

                        if (m_preventTargetReuse)
                        {
                            // Removes the first matching entry; once the pool is empty, the
                            // remaining repetitions do nothing.
                            goodPositionsList.Remove(randomPosition);
                        }
                    }
                    break;
                }
            }
        }
    }
}
