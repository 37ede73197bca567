/*
 * Runs the turn-by-turn decisions of a computer-controlled entity on a grid. Each turn it splits
 * the visible characters into enemies and allies, swapping the two while the entity is charmed. It
 * then checks its remembered enemy and kill-order target, runs the handler for its current mode,
 * and ends by using whatever action is stored in the m_selected* fields. The selection helpers
 * write their choice into those shared fields instead of returning it, so the last helper that
 * succeeds before ExecuteAction decides the action. Abilities compete through integer scores from
 * EvaluateAbilityPositionCombo. Groups come from leader links, and sightings travel up to the
 * leader through SetLastEnemy. Entity references are saved as uids, so Relink must run after
 * LoadFromXmlNode to turn them back into objects.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using UnityEngine;

[AddComponentMenu("Entity/Components/Ai Controller")]
public class AiController : EntityComponent
{
    /// <summary>
    /// Number of turns that ProcessTurn puts into m_ignoreEnemyDisabled when an ally did not also
    /// pass. The counter drops by one at the start of each ProcessTurn.
    /// </summary>
    protected const int k_ignoredEnemyDisableDuration = 8;
    [SerializeField]
    protected bool m_debugReporting = false;
    protected Entity m_followTarget = null;
    /// <summary>
    /// Save/load form of m_followTarget. -1 means none. Relink looks it up and turns it back into
    /// an object reference.
    /// </summary>
    protected int m_followTargetUid = -1;
    /// <summary>
    /// Direction used only in ForcedFollow mode. Only the SetMode overload that takes a direction
    /// sets it.
    /// </summary>
    protected GridDirection m_forcedFollowDirection = GridDirection.None;
    /// <summary>
    /// Destination last chosen by MoveAwayFromTarget. It stays at the entity's own cell when no
    /// nearby cell improves the escape distance.
    /// </summary>
    protected IVector2 m_fleePoint = new IVector2(0, 0);
    /// <summary>
    /// Character this entity is ordered to kill. The property setter refuses anything that is not a
    /// Character, and the getter re-validates the target before returning it.
    /// </summary>
    protected Entity m_killOrderTarget = null;
    protected int m_killOrderTargetUid = -1;
    /// <summary>
    /// Turns left during which canIgnoreEnemies is false. At 0 the entity may hold position against
    /// enemies that are already in range.
    /// </summary>
    protected int m_ignoreEnemyDisabled = 0;
    protected Entity m_leader = null;
    protected int m_leaderUid = -1;
    /// <summary>
    /// Enemy the entity is hunting. It may be copied from the leader and is cleared by
    /// ValidateLastEnemy, by giving up a search, or by entering ForcedFollow.
    /// </summary>
    protected Entity m_lastEnemy = null;
    protected int m_lastEnemyUid = -1;
    /// <summary>
    /// Cell where m_lastEnemy was last seen or is guessed to be. ProcessNormalTurn walks toward it,
    /// and when the entity stands on it, a guess replaces it.
    /// </summary>
    protected IVector2 m_lastEnemyPositionMemory = new IVector2(0, 0);
    protected AiMode m_mode = AiMode.Normal;
    [SerializeField]
    protected bool m_ruthless = false;
    /// <summary>
    /// Step toward the leader or a missing party member, filled by PlayerPacifistCombatMovement.
    /// (-1,-1) means no step.
    /// </summary>
    protected IVector2 m_playerPacifistStep = new IVector2(-1, -1);

    /// <summary>
    /// Score of m_playerPacifistStep, compared against the chosen ability's score in
    /// ProcessNormalTurn. 0 or -1 means the step does not compete.
    /// </summary>
    protected int m_playerPacifistEvaluation = 0;

    /// <summary>
    /// Number of turns spent guessing where a lost enemy went. It resets to 0 whenever an enemy is
    /// in sight, and the higher it is, the likelier the search is abandoned.
    /// </summary>
    protected int m_pursuitCounter = 0;


    protected const int k_pursuitPersistence = 4;
    /// <summary>
    /// Score of the pending action. Later selectors read it to decide whether to override:
    /// summoning yields at 100000, unsummoning at 250000.
    /// </summary>
    protected int m_selectedAbilityEvaluation = 0;
    protected ActiveAbility m_selectedActiveAbility = null;
    /// <summary>
    /// Extra argument for the pending ability: a summoner slot index for Summon, Unsummon and
    /// ConsumeDemon, otherwise -1 (0 for the pacifist step).
    /// </summary>
    protected int m_selectedParameter = -1;
    /// <summary>
    /// Cell the pending ability is used at. ProcessTurn starts it at the entity's own position for
    /// the default pass.
    /// </summary>
    protected IVector2 m_selectedTargetPosition = new IVector2(0, 0);
    /// <summary>
    /// False while the m_ignoreEnemyDisabled countdown runs. ConsiderAdvancingOnEnemy checks it
    /// before letting the entity stay put near an enemy.
    /// </summary>
    public bool canIgnoreEnemies
    {
        get
        {
            if (m_ignoreEnemyDisabled > 0)
            {
                return false;
            }
            return true;
        }
    }
    /// <summary>
    /// True when enemies are in sight or a still-valid last enemy remains. Reading it calls
    /// ValidateLastEnemy, so the check itself can clear m_lastEnemy.
    /// </summary>
    public bool inCombat
    {
        get
        {
            if (entity.sightTracker != null && entity.sightTracker.enemiesInSight)
            {
                return true;
            }
            ValidateLastEnemy();
            if (m_lastEnemy != null)
            {
                return true;
            }
            return false;
        }
    }


    public Entity leader
    {
        get
        {
            return m_leader;
        }
        set
        {
            if (m_leader != this)
            {
                m_leader = value;
                return;
            }
        }
    }


    /// <summary>
    /// Reading this property runs ValidateKillOrderTarget first, so it can return null and clear
    /// the field. A non-Character value is refused with a warning and the old target is kept.
    /// </summary>
    public Entity killOrderTarget
    {
        get
        {
            ValidateKillOrderTarget();
            return m_killOrderTarget;
        }
        set
        {
            if (value == null)
            {
                m_killOrderTarget = null;
            }
            else if (value is Character)
            {
                m_killOrderTarget = value;
                if (m_debugReporting)
                {
                    Debug.LogWarning("Ai: " + entity.name + " now trying to kill " + m_killOrderTarget.name + "!");
                }
            }
            else
            {
                Debug.LogWarning("Ai: " + entity.name + " cannot kill " + value.name + " a non-character!");
            }
        }
    }


    public Entity lastEnemy
    {
        get
        {
            return m_lastEnemy;
        }
    }


    public IVector2 lastEnemyPositionMemory
    {
        get
        {
            return m_lastEnemyPositionMemory;
        }
    }


    public AiMode mode
    {
        get
        {
            return m_mode;
        }
    }


    public IVector2 fleePoint
    {
        get
        {
            return m_fleePoint;
        }
    }

    public bool ruthless
    {
        get
        {
            return m_ruthless;
        }
    }


    /// <summary>
    /// ProcessTurn picks a handler by this value. Passive has an empty handler, so the entity
    /// passes. ForcedFollow and FollowTarget can only be entered through the SetMode overloads that
    /// carry a direction or a target.
    /// </summary>
    public enum AiMode
    {
        Normal,
        Passive,
        Fleeing,
        ForcedFollow,
        FollowTarget
    }

    /// <summary>
    /// Group membership looks only one leader link deep. The two controllers are in one group if
    /// they are the same, one leads the other, or both share the same non-null leader. A null
    /// controller is never in a group.
    /// </summary>
    public static bool AreInSameGroup(AiController aiController1, AiController aiController2)
    {
        if (aiController1 == null || aiController2 == null)
        {
            return false;
        }
        if (aiController1 == aiController2)
        {
            return true;
        }
        if (aiController1.entity == aiController2.leader
             || aiController1.leader == aiController2.entity
             || (aiController1.leader == aiController2.leader && aiController1.leader != null))
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Hands a group to a new head when formerLeader stops leading. The call does nothing if
    /// formerLeader itself follows someone. Otherwise the first member found in allCharacters order
    /// loses its leader and becomes the head, and every other member points at it. A lone follower
    /// (count 1) keeps formerLeader as its leader.
    /// </summary>
    public static void DisposeLeader(LinkedList<Character> allCharacters, Entity formerLeader)
    {
        if (GetLeaderOf(formerLeader.aiController) != null)
        {
            return;
        }
        LinkedList<Entity> allGroupMembers = GetAllGroupMembers(allCharacters, formerLeader);
        if (allGroupMembers.Count <= 1)
        {
            return;
        }
        foreach (Entity entity in allGroupMembers)
        {
            if (entity == allGroupMembers.First.Value)
            {
                entity.aiController.leader = null;
            }
            else
            {
                entity.aiController.leader = allGroupMembers.First.Value;
            }
        }
    }


    /// <summary>
    /// The group head is the entity's leader, or the entity itself when it has none. Only
    /// characters whose leader field equals that head are returned, so the head is listed only if
    /// it names itself as leader. The order follows allCharacters.
    /// </summary>
    public static LinkedList<Entity> GetAllGroupMembers(LinkedList<Character> allCharacters, Entity entity)
    {
        Entity leaderOf = GetLeaderOf(entity.aiController);
        if (leaderOf == null)
        {
            leaderOf = entity;
        }
        LinkedList<Entity> groupMembers = new LinkedList<Entity>();
        foreach (Entity member in allCharacters)
        {
            if (GetLeaderOf(member.aiController) == leaderOf)
            {
                groupMembers.AddLast(member);
            }
        }
        return groupMembers;
    }


    /// <summary>
    /// Scores a targeted ability by the target character's current cell.
    /// </summary>
    protected int EvaluateAbilityCharacterCombo(ActiveAbility ability, Character character)
    {
        return EvaluateAbilityPositionCombo(ability, character.position);
    }

    /// <summary>
    /// Turns the ability's own estimate into a decision score through steps that each rescale it:
    /// cooldown penalties, health damping, stamina damping, a stamina-cost factor, a free-action
    /// bonus, random drop thresholds and a brand bonus. Negative raw scores are returned unchanged
    /// so callers can reject the ability. Several steps use UnityEngine.Random, so the same
    /// situation can score differently from call to call.
    /// </summary>
    protected int EvaluateAbilityPositionCombo(ActiveAbility ability, IVector2 position)
    {
        int score = ability.EvaluateForAi(this.entity, position, -1);
        if (m_debugReporting)
        {
            Debug.Log(string.Concat(new object[]
            {
                "Ai: ",
                this.entity.name,
                " using ",
                ability.name,
                " at (",
                position.x,
                ",",
                position.y,
                ") : Value = ",
                score
            }));
        }
        if (score < 0)
        {
            return score;
        }
        // For the player's side, a charge ability aimed at a cell the player cannot see scores 0
        // and is never chosen.
        if (this.entity.faction == Faction.Player && ability.chargeAbility && !Demon.player.sightTracker.CanSee(position))
        {
            return 0;
        }
        // Abilities with kill-based cooldowns lose 400000 outside combat, clamped at 0. At 51%
        // base health or more they lose 1% per point above 50%, up to 50%: at 80% health the score
        // keeps 70%.
        if (ability.HasKillBasedCooldownsForUser(this.entity))
        {
            if (!inCombat)
            {
                score -= 400000;
                if (score < 0)
                {
                    score = 0;
                }
            }
            if (this.entity.damageable != null && this.entity.damageable.basePercentHealth >= 51)
            {
                int healthCut = Mathf.Min(50, this.entity.damageable.basePercentHealth - 50);
                score = score * (100 - healthCut) / 100;
                // Random drop for weak kill-cooldown scores, with the roll going from 0 to 10000.
                // Scores of 50000 or less are almost always dropped, 55000 is dropped about half
                // the time, and 60000 or more always survives.
                if (score < 100000 && UnityEngine.Random.Range(0, 10001) > score - 50000)
                {
                    return 0;
                }
            }
        }
        else if (ability.HasAdvancedCooldownsForUser(this.entity))
        {
            // Same treatment for advanced cooldowns with a 200000 penalty. Below 10000 the score
            // is dropped, 15000 survives about half the time, and 20000 or more is kept.
            if (!inCombat)
            {
                score -= 200000;
                if (score < 0)
                {
                    score = 0;
                }
            }
            if (this.entity.damageable != null && this.entity.damageable.basePercentHealth >= 51)
            {
                int healthCut = Mathf.Min(50, this.entity.damageable.basePercentHealth - 50);
                score = score * (100 - healthCut) / 100;
                if (score < 20000 && UnityEngine.Random.Range(0, 10001) > score - 10000)
                {
                    return 0;
                }
            }
        }
        int staminaCost = ability.GetStaminaCost(this.entity);
        // Stamina damping touches only weak scores (under 30000) of healthy users (over 67% base
        // health) with a positive stamina cost.
        if (score < 30000 && this.entity.damageable != null && this.entity.damageable.basePercentHealth > 67 && staminaCost > 0)
        {
            int staminaLeft = this.entity.abilitySet.stamina - staminaCost;
            // The first test holds when the stamina left after use is below twice
            // maximumStaminaCost.
            if (-1 * (staminaLeft - this.entity.abilitySet.maximumStaminaCost * 2) > 0 && this.entity.abilitySet.maximumStaminaCost > 0)
            {
                // staminaLeftPercent is remaining stamina as a percent of twice the maximum cost. It can be
                // negative, which pushes the damping past 80%. Example: 10 left of a limit of 40
                // gives 12%, so the cut is 80 - 9 = 71% and the score keeps 29%.
                int staminaLeftPercent = 100 * staminaLeft / (this.entity.abilitySet.maximumStaminaCost * 2);
                int damping = 80 - staminaLeftPercent * 80 / 100;
                score = score * (100 - damping) / 100;
            }
        }
        // Integer percent factor. A stamina cost of 0 gives 105 (x1.05), 25 gives 100, and 50
        // gives 95 (x0.95).
        int staminaFactor = 105 - ability.GetStaminaCost(this.entity) / 5;
        score = score * staminaFactor / 100;
        // Abilities with no energy cost are multiplied by 3, by 4 if they also cost no stamina,
        // and by 5 if they are also cantrips. A score of 2000 becomes 10000 in the last case.
        if (score != 0 && ability.GetEnergyCost(this.entity) == 0)
        {
            int freeActionFactor = 3;
            if (ability.GetStaminaCost(this.entity) <= 0)
            {
                freeActionFactor++;
            }
            if (ability.IsCantripForUser(this.entity))
            {
                freeActionFactor++;
            }
            score *= freeActionFactor;
        }
        if (!ability.damaging && inCombat)
        {
            // Threshold for non-damaging abilities in combat. It is 7500, or 11250 if non-hostile.
            // Pacifists use 12 times that (90000 or 135000) while the leader is out of sight,
            // otherwise half (3750 or 5625).
            int threshold = 7500;
            if (!ability.hostile)
            {
                threshold = threshold * 3 / 2;
            }
            if (this.entity.abilitySet.isPacifist)
            {
                if (leader != null && !this.entity.sightTracker.CanSee(leader as Character))
                {
                    threshold *= 12;
                }
                else
                {
                    threshold /= 2;
                }
            }
            // Scores of 100 or less under the threshold are always dropped. Above 100 the chance
            // to keep one is about score / threshold.
            if (score < threshold && (score <= 100 || UnityEngine.Random.Range(0, threshold) > score))
            {
                score = 0;
            }
        }
        else if (ability.damaging && ability.GetStaminaCost(this.entity) > 0)
        {
            // Damaging abilities that cost stamina face a lower threshold of 1666 and the same
            // random drop.
            int threshold = 1666;
            if (score < threshold && (score <= 100 || UnityEngine.Random.Range(0, threshold) > score))
            {
                score = 0;
            }
        }
        // Only the brand's first condition is checked. If it rewards the last used element and
        // this ability matches it, the score rises by a quarter: 8000 becomes 10000.
        if (this.entity.brandable != null && this.entity.brandable.brand != null && this.entity.brandable.brand.conditions.Count > 0)
        {
            LastUsedAbilityOfElementCondition lastUsedAbilityOfElementCondition = this.entity.brandable.brand.conditions[0] as LastUsedAbilityOfElementCondition;
            if (lastUsedAbilityOfElementCondition != null && lastUsedAbilityOfElementCondition.element == ability.resistanceType)
            {
                score = score * 5 / 4;
            }
        }
        return score;
    }

    /// <summary>
    /// Uses whatever the m_selected* fields hold, so at least the default pass set by ProcessTurn
    /// or ProcessRestingTurn must be in place first.
    /// </summary>
    protected void ExecuteAction()
    {
        this.m_selectedActiveAbility.Use(this.entity, this.m_selectedTargetPosition, this.m_selectedParameter, null);
        if (this.m_debugReporting)
        {
            Debug.LogWarning(string.Concat(new object[]
            {
                "Ai: ",
                this.entity.name,
                " uses ",
                this.m_selectedActiveAbility.name,
                " at (",
                this.m_selectedTargetPosition.x,
                ",",
                this.m_selectedTargetPosition.y,
                ") : Value = ",
                this.m_selectedAbilityEvaluation
            }));
        }
    }

    /// <summary>
    /// When the target is more than one step away, a Travel-path step is selected and the result
    /// reports whether that cell can be entered. The move stays selected even when the result is
    /// false. When the target is adjacent, a random neighbour of the target is tried and used only
    /// if it is one step from the entity and enterable, so the follower shuffles around the target.
    /// </summary>
    public bool FollowTarget(Entity target)
    {
        int walkDistanceTo = GridUtility.GetWalkDistanceTo(this.entity.position, target.position);
        bool result = false;
        if (walkDistanceTo > 1)
        {
            if (MoveTowardsTarget(target, PathingMode.Travel))
            {
                result = Demon.activeLevel.CanEntityMoveTo(this.entity, m_selectedTargetPosition);
            }
        }
        else
        {
            IVector2 position = target.position;
            position.ApplyRandomDirection(false);
            if (GridUtility.GetWalkDistanceTo(this.entity.position, position) == 1 && Demon.activeLevel.CanEntityMoveTo(this.entity, position))
            {
                result = MoveTowardsTarget(position, PathingMode.Travel);
            }
        }
        return result;
    }

    /// <summary>
    /// Returns null for a null controller, so callers can pass entity.aiController without checking
    /// it.
    /// </summary>
    public static Entity GetLeaderOf(AiController aiController)
    {
        if (aiController != null)
        {
            return aiController.leader;
        }
        return null;
    }

    /// <summary>
    /// Restores scalars and uids from child elements and ignores unknown names. Convert.ToInt32 and
    /// Enum.Parse throw on malformed text. References stay unresolved until Relink runs.
    /// </summary>
    public override void LoadFromXmlNode(XmlNode node)
    {
        foreach (XmlNode node2 in node.ChildNodes)
        {
            switch (node2.Name)
            {
                case "followTargetUid":
                    this.m_followTargetUid = Convert.ToInt32(node2.InnerText);
                    break;
                case "forcedFollowDirection":
                    this.m_forcedFollowDirection = (GridDirection)Enum.Parse(typeof(GridDirection), node2.InnerText);
                    break;
                case "ignoreEnemyDisabled":
                    this.m_ignoreEnemyDisabled = Convert.ToInt32(node2.InnerText);
                    break;
                case "leaderUid":
                    this.m_leaderUid = Convert.ToInt32(node2.InnerText);
                    break;
                case "killOrderTargetUid":
                    this.m_killOrderTargetUid = Convert.ToInt32(node2.InnerText);
                    break;
                case "lastEnemyUid":
                    this.m_lastEnemyUid = Convert.ToInt32(node2.InnerText);
                    break;
                case "lastEnemyPositionMemory":
                    this.m_lastEnemyPositionMemory.LoadFromXmlNode(node2);
                    break;
                case "pursuitCounter":
                    this.m_pursuitCounter = Convert.ToInt32(node2.InnerText);
                    break;
                case "mode":
                    this.m_mode = (AiMode)Enum.Parse(typeof(AiMode), node2.InnerText);
                    break;
            }
        }
    }

    /// <summary>
    /// Picks a flee cell and then a way to reach it. The escape value is the walk distance to the
    /// target plus two thirds of the distance to each of a summoner target's actives. For example,
    /// a target 3 away and one active 6 away give 3 + 4 = 7.
    /// </summary>
    protected bool MoveAwayFromTarget(Entity target, PathingMode pathingMode)
    {
        var summonerTarget = target as Summoner;
        List<Character> targetActives;
        if (summonerTarget != null)
        {
            targetActives = summonerTarget.actives;
        }
        else
        {
            targetActives = new List<Character>(6);
        }
        int currentDistance = GridUtility.GetWalkDistanceTo(this.entity.position, target.position);
        foreach (Entity active in targetActives)
        {
            currentDistance += GridUtility.GetWalkDistanceTo(this.entity.position, active.position) * 2 / 3;
        }
        IVector2 fleePoint = this.entity.position;
        int bestDistance = currentDistance;
        int distance = 0;
        // Candidates lie within 8 cells. A candidate must be visible from the entity and at most 8
        // steps away on a Short path.
        LinkedList<IVector2> positionsAroundPoint = GridUtility.GetPositionsAroundPoint(this.entity.position, 1, 8);
        foreach (IVector2 candidate in positionsAroundPoint)
        {
            distance = GridUtility.GetWalkDistanceTo(candidate, target.position);
            foreach (Entity active in targetActives)
            {
                distance += GridUtility.GetWalkDistanceTo(candidate, active.position) * 2 / 3;
            }
            // The random 0 or 1 lets a candidate that only ties the current best win about half
            // the time. bestDistance stores the value without that bonus.
            if (bestDistance < distance + UnityEngine.Random.Range(0, 2) && SightUtility.CanSee(this.entity, this.entity.position, candidate) && PathingUtility.GetPathDistanceTo(this.entity, this.entity.position, candidate, PathingMode.Short, false) <= 8)
            {
                fleePoint = candidate;
                bestDistance = distance;
            }
        }
        this.m_fleePoint = fleePoint;
        // A non-hostile ability with a MoveEffect is preferred, scored like any other ability. A
        // basic one-step move toward the flee point is the fallback.
        ActiveAbility fleeAbility = null;
        IVector2 fleeTargetPosition = new IVector2(-1, -1);
        int bestScore = -10000;
        LinkedList<ActiveAbility> allActiveAbilities = this.entity.abilitySet.GetAllActiveAbilities();
        foreach (ActiveAbility ability in allActiveAbilities)
        {
            if (!ability.hostile && ability.HasEffectOfType<MoveEffect>())
            {
                LinkedList<IVector2> possibleTargetPositions = ability.GetPossibleTargetPositions(this.entity, -1);
                if (this.m_debugReporting)
                {
                    Debug.Log("(Flee mode) Trying " + ability.name + " with " + possibleTargetPositions.Count + " targets");
                }
                foreach (IVector2 targetPosition in possibleTargetPositions)
                {
                    int score = EvaluateAbilityPositionCombo(ability, targetPosition);
                    if (this.m_debugReporting)
                    {
                        Debug.Log(string.Concat(new object[]
                        {
                            string.Empty,
                            this.entity.position.x,
                            ", ",
                            this.entity.position.y,
                            " to ",
                            targetPosition.x,
                            ", ",
                            targetPosition.y,
                            ": ",
                            score
                        }));
                    }
                    // bestScore starts at -10000, so only strictly positive scores are ever chosen.
                    if (score > 0 && score > bestScore)
                    {
                        fleeAbility = ability;
                        fleeTargetPosition = targetPosition;
                        bestScore = score;
                    }
                }
            }
        }
        if (fleeAbility != null)
        {
            m_selectedActiveAbility = fleeAbility;
            m_selectedTargetPosition = fleeTargetPosition;
            m_selectedParameter = -1;
            return true;
        }
        // Reached only when no movement ability scored above 0.
        IVector2 nextStep = PathingUtility.GetNextStep(this.entity, fleePoint, pathingMode, false);
        if (CommonAbilitySet.Get(CommonAbilityId.BasicMove).CanUse(this.entity, nextStep, -1, false))
        {
            this.m_selectedActiveAbility = CommonAbilitySet.Get(CommonAbilityId.BasicMove);
            this.m_selectedTargetPosition = nextStep;
            this.m_selectedParameter = -1;
            return true;
        }
        return false;
    }

    /// <summary>
    /// Selects a basic move one step along the path to the target. When the move cannot be used it
    /// returns false and leaves the earlier selection untouched.
    /// </summary>
    protected bool MoveTowardsTarget(Entity target, PathingMode pathingMode)
    {
        var nextStep = PathingUtility.GetNextStep(this.entity, target.position, pathingMode, true);
        if (CommonAbilitySet.Get(CommonAbilityId.BasicMove).CanUse(this.entity, nextStep, -1, false))
        {
            this.m_selectedActiveAbility = CommonAbilitySet.Get(CommonAbilityId.BasicMove);
            this.m_selectedTargetPosition = nextStep;
            this.m_selectedParameter = -1;
            return true;
        }
        return false;
    }

    /// <summary>
    /// Same as the entity overload but aimed at a cell.
    /// </summary>
    protected bool MoveTowardsTarget(IVector2 target, PathingMode pathingMode)
    {
        IVector2 nextStep = PathingUtility.GetNextStep(entity, target, pathingMode, true);
        if (CommonAbilitySet.Get(CommonAbilityId.BasicMove).CanUse(this.entity, nextStep, -1, false))
        {
            this.m_selectedActiveAbility = CommonAbilitySet.Get(CommonAbilityId.BasicMove);
            this.m_selectedTargetPosition = nextStep;
            this.m_selectedParameter = -1;
            return true;
        }
        return false;
    }

    /// <summary>
    /// Resets the selection to a pass at the entity's own cell, so any branch that selects nothing
    /// makes the entity pass. Then it classifies the visible characters, updates the memory and
    /// countdown state, runs the mode handler, and always executes.
    /// </summary>
    public void ProcessTurn()
    {
        this.m_selectedAbilityEvaluation = 0;
        this.m_selectedActiveAbility = CommonAbilitySet.Get(CommonAbilityId.BasicPass);
        this.m_selectedTargetPosition = this.entity.position;
        this.m_selectedParameter = -1;
        this.m_playerPacifistEvaluation = 0;
        this.m_playerPacifistStep = new IVector2(-1, -1);
        LinkedList<Character> allVisibleCharacters = this.entity.sightTracker.GetAllVisibleCharacters();
        bool charmed = false;
        if (this.entity.enchantable != null && this.entity.enchantable.HasEnchantment(EnchantmentType.Charm))
        {
            charmed = true;
        }
        LinkedList<Character> enemies = new LinkedList<Character>();
        LinkedList<Character> allies = new LinkedList<Character>();
        foreach (Character character in allVisibleCharacters)
        {
            // Hostile characters are enemies, or allies while charmed. A friendly group member, or
            // the entity itself, is an ally. While charmed, any other friendly character becomes
            // an enemy. Friendly characters outside the group, and reactions that are neither
            // hostile nor friendly, are ignored.
            Reaction reaction = this.entity.GetReaction(character);
            if (reaction == Reaction.Hostile)
            {
                if (!charmed)
                {
                    enemies.AddLast(character);
                }
                else
                {
                    allies.AddLast(character);
                }
            }
            else if (reaction == Reaction.Friendly && (AreInSameGroup(this, character.aiController) || charmed) && (!charmed || character == this.entity))
            {
                allies.AddLast(character);
            }
            else if (reaction == Reaction.Friendly && (AreInSameGroup(this, character.aiController) || charmed) && charmed && character != this.entity)
            {
                enemies.AddLast(character);
            }
        }
        // The countdown runs before the pass check below, so an 8 set this turn first shows as 7
        // next turn.
        if (this.m_ignoreEnemyDisabled > 0)
        {
            this.m_ignoreEnemyDisabled--;
        }
        // After a pass, the entity may keep ignoring enemies only if every ally also passed and
        // can ignore enemies. Otherwise ignoring is disabled for 8 turns.
        if (this.canIgnoreEnemies && this.entity.abilitySet != null && this.entity.abilitySet.passedLastTurn)
        {
            bool alliesAllPassed = true;
            foreach (Character ally in allies)
            {
                if (ally != this.entity && ((ally.abilitySet != null && !ally.abilitySet.passedLastTurn) || (ally.aiController != null && !ally.aiController.canIgnoreEnemies)))
                {
                    alliesAllPassed = false;
                    break;
                }
            }
            if (!alliesAllPassed)
            {
                this.m_ignoreEnemyDisabled = k_ignoredEnemyDisableDuration;
            }
        }
        // Seeing any enemy restarts the pursuit patience used when a lost enemy is searched for.
        if (enemies.Count > 0)
        {
            this.m_pursuitCounter = 0;
        }
        // Both validations run before the mode handler so that stale or no-longer-hostile targets
        // are not chased.
        ValidateLastEnemy();
        ValidateKillOrderTarget();
        // A leader that has become hostile is dropped, so this entity no longer follows it or
        // reports sightings to it.
        if (this.m_leader != null && this.entity.GetReaction(this.m_leader) == Reaction.Hostile && Demon.activeLevel != null)
        {
            this.m_leader = null;
        }
        switch (this.m_mode)
        {
            case AiController.AiMode.Normal:
                this.ProcessNormalTurn(enemies, allies);
                break;
            case AiController.AiMode.Passive:
                this.ProcessPassiveTurn(enemies, allies);
                break;
            case AiController.AiMode.Fleeing:
                this.ProcessFleeingTurn(enemies, allies);
                break;
            case AiController.AiMode.ForcedFollow:
                this.ProcessForcedFollowTurn(enemies, allies);
                break;
            case AiController.AiMode.FollowTarget:
                this.ProcessFollowTargetTurn(enemies, allies);
                break;
        }
        this.ExecuteAction();
    }


    /// <summary>
    /// Runs only ability selection, with a looser split in which every friendly character is an
    /// ally without a group check, and returns the chosen score without acting. It still overwrites
    /// the m_selected* fields and may update the last enemy. While charmed the score is negated, so
    /// a strong choice reads as strongly negative.
    /// </summary>
    public int EstimateNextTurnEval()
    {
        this.m_selectedAbilityEvaluation = 0;
        this.m_selectedActiveAbility = CommonAbilitySet.Get(CommonAbilityId.BasicPass);
        this.m_selectedTargetPosition = this.entity.position;
        this.m_selectedParameter = -1;
        var allVisibleCharacters = this.entity.sightTracker.GetAllVisibleCharacters();
        bool charmed = false;
        if (this.entity.enchantable != null && this.entity.enchantable.HasEnchantment(EnchantmentType.Charm))
        {
            charmed = true;
        }
        var enemies = new LinkedList<Character>();
        var allies = new LinkedList<Character>();
        foreach (Character character in allVisibleCharacters)
        {
            Reaction reaction = this.entity.GetReaction(character);
            if (reaction == Reaction.Hostile)
            {
                if (!charmed)
                {
                    enemies.AddLast(character);
                }
                else
                {
                    allies.AddLast(character);
                }
            }
            else if (reaction == Reaction.Friendly && (!charmed || character == this.entity))
            {
                allies.AddLast(character);
            }
            else if (reaction == Reaction.Friendly)
            {
                enemies.AddLast(character);
            }
        }
        this.SelectAbilityToUse(enemies, allies);
        if (charmed)
        {
            return -1 * this.m_selectedAbilityEvaluation;
        }
        return this.m_selectedAbilityEvaluation;
    }

    /// <summary>
    /// A simpler turn that skips mode handling, the countdown and leader checks. It uses the best
    /// positive-scoring ability, or passes when none scores above 0.
    /// </summary>
    public void ProcessRestingTurn()
    {
        this.m_selectedAbilityEvaluation = 0;
        this.m_selectedActiveAbility = CommonAbilitySet.Get(CommonAbilityId.BasicPass);
        this.m_selectedTargetPosition = this.entity.position;
        this.m_selectedParameter = -1;
        var allVisibleCharacters = this.entity.sightTracker.GetAllVisibleCharacters();
        bool charmed = false;
        if (this.entity.enchantable != null && this.entity.enchantable.HasEnchantment(EnchantmentType.Charm))
        {
            charmed = true;
        }
        var enemies = new LinkedList<Character>();
        var allies = new LinkedList<Character>();
        foreach (Character character in allVisibleCharacters)
        {
            Reaction reaction = this.entity.GetReaction(character);
            if (reaction == Reaction.Hostile)
            {
                if (!charmed)
                {
                    enemies.AddLast(character);
                }
                else
                {
                    allies.AddLast(character);
                }
            }
            else if (reaction == Reaction.Friendly && (!charmed || character == this.entity))
            {
                allies.AddLast(character);
            }
            else if (reaction == Reaction.Friendly && (AreInSameGroup(this, character.aiController) || charmed) && charmed && character != this.entity)
            {
                enemies.AddLast(character);
            }
        }
        this.SelectAbilityToUse(enemies, allies);
        this.ExecuteAction();
    }

    /// <summary>
    /// Only proposes a step and its score. ProcessNormalTurn decides whether to use it. A step back
    /// to an unseen leader scores 999999, or 19999999 when the leader is at or below 67% base
    /// health. Otherwise a step toward an unseen party member scores 9999. -1 means nothing was
    /// found.
    /// </summary>
    protected void PlayerPacifistCombatMovement(LinkedList<Character> allies)
    {
        m_playerPacifistStep = new IVector2(-1, -1);
        m_playerPacifistEvaluation = -1;
        // The leader counts as unseen when it is missing from the visible allies list.
        if (leader as Character != null && !allies.Contains(leader as Character))
        {
            IVector2 step = PathingUtility.GetNextStep(entity, leader.position, PathingMode.Medium, false);
            if (CommonAbilitySet.Get(CommonAbilityId.BasicMove).CanUse(entity, step, -1, false))
            {
                m_playerPacifistStep = step;
                if (leader.damageable == null || leader.damageable.basePercentHealth > 67)
                {
                    m_playerPacifistEvaluation = 999999;
                }
                else
                {
                    m_playerPacifistEvaluation = 19999999;
                }
                return;
            }
        }
        LinkedList<Entity> partyAllies = new LinkedList<Entity>();
        LinkedList<Entity> groupMembers = GetAllGroupMembers(Demon.activeLevel.characters, entity);
        foreach (Entity member in groupMembers)
        {
            if (member as Character != null && !allies.Contains(member as Character))
            {
                partyAllies.AddLast(member);
            }
        }
        int healthLimit = 200;
        Entity chosenMember = null;
        IVector2 chosenStep = new IVector2(-1, -1);
        foreach (Entity member in partyAllies)
        {
            // healthLimit never changes from 200, so the last qualifying member in the list wins, not the
            // most hurt one.
            if (member.damageable != null && member.damageable.basePercentHealth < healthLimit)
            {
                IVector2 nextStep = PathingUtility.GetNextStep(entity, member.position, PathingMode.Medium, false);
                if (CommonAbilitySet.Get(CommonAbilityId.BasicMove).CanUse(entity, nextStep, -1, false))
                {
                    // The step is accepted only if every visible ally stays in sight from the new
                    // cell.
                    bool alliesStayInSight = true;
                    foreach (Character ally in allies)
                    {
                        if (!SightUtility.CanSee(entity, nextStep, ally.position))
                        {
                            alliesStayInSight = false;
                            break;
                        }
                    }
                    if (alliesStayInSight)
                    {
                        chosenMember = member;
                        chosenStep = nextStep;
                    }
                }
            }
        }
        if (chosenMember != null)
        {
            m_playerPacifistStep = chosenStep;
            m_playerPacifistEvaluation = 9999;
        }
    }

    /// <summary>
    /// Works down a list of priorities and returns at the first that selects something: abilities
    /// (when enemies are seen or an ally is hurt), summoner upkeep, the kill order, keeping a
    /// pacifist back, advancing on a seen enemy, then on an enemy allies see, holding position,
    /// chasing or guessing the last enemy, following the leader, finding a missing ally, and
    /// finally wandering.
    /// </summary>
    protected void ProcessNormalTurn(LinkedList<Character> enemies, LinkedList<Character> allies)
    {
        bool allyHurt = false;
        bool fightingAlly = false;
        foreach (Character ally in allies)
        {
            if (!ally.FullyHealed(true, true))
            {
                allyHurt = true;
            }
            if (ally != this.entity && ally.abilitySet != null && !ally.abilitySet.isPacifist)
            {
                fightingAlly = true;
            }
        }
        // Only a pacifist led by the player, with no kill order, prepares this alternative step.
        if (leader != null && leader as Player != null && entity.abilitySet != null && entity.abilitySet.isPacifist && killOrderTarget == null)
        {
            this.PlayerPacifistCombatMovement(allies);
        }
        Summoner summoner = this.entity as Summoner;
        if (enemies.Count > 0 || allyHurt)
        {
            if (this.m_debugReporting)
            {
                Debug.LogWarning("Ai: " + this.entity.name + " tries to find an ability to use...");
            }
            if (this.SelectAbilityToUse(enemies, allies))
            {
                if (summoner != null)
                {
                    this.SelectSummonerAbilityToUse();
                }
                // The prepared step replaces the chosen ability when it scores higher, and its
                // score becomes the selection's score. The step is used once and then cleared.
                if (m_playerPacifistEvaluation > 0 && m_playerPacifistEvaluation > m_selectedAbilityEvaluation)
                {
                    if (CommonAbilitySet.Get(CommonAbilityId.BasicMove).CanUse(entity, m_playerPacifistStep, -1, false))
                    {
                        m_selectedActiveAbility = CommonAbilitySet.Get(CommonAbilityId.BasicMove);
                        m_selectedTargetPosition = m_playerPacifistStep;
                        m_selectedParameter = 0;
                        m_selectedAbilityEvaluation = m_playerPacifistEvaluation;
                    }
                    m_playerPacifistStep = new IVector2(-1, -1);
                    m_playerPacifistEvaluation = 0;
                }
                return;
            }
        }
        if (summoner != null)
        {
            if (summoner.activeCount < summoner.desiredActives && summoner.inactives.Count > 0 && this.SelectSummonerAbilityToUse())
            {
                return;
            }
            foreach (Character active in summoner.actives)
            {
                if (active.damageable != null && active.damageable.basePercentHealth < 100)
                {
                    if (this.SelectSummonerAbilityToUse())
                    {
                        return;
                    }
                    break;
                }
            }
        }
        // A kill-order target that is out of sight or more than 8 Short-path steps away gets
        // ability selection first with the order hidden, which skips the pacifist damping in
        // SelectAbilityToUse. The order is restored either way.
        if (this.m_killOrderTarget != null)
        {
            if (!SightUtility.CanSee(this.entity, this.entity.position, this.m_killOrderTarget.position) || PathingUtility.GetPathDistanceTo(this.entity, this.entity.position, this.m_killOrderTarget.position, PathingMode.Short, false) > 8)
            {
                Entity killOrderTarget = this.m_killOrderTarget;
                this.m_killOrderTarget = null;
                if (this.SelectAbilityToUse(enemies, allies))
                {
                    this.m_killOrderTarget = killOrderTarget;
                    return;
                }
                this.m_killOrderTarget = killOrderTarget;
            }
            // The target joins the enemies list so the advance below chases it even when it is not
            // visible.
            if (!enemies.Contains(this.m_killOrderTarget as Character))
            {
                enemies.AddLast(this.m_killOrderTarget as Character);
            }
        }
        // A pacifist with a non-pacifist ally and no kill order only repositions and does not
        // advance.
        if (this.entity.abilitySet.isPacifist && enemies.Count > 0 && this.m_killOrderTarget == null && fightingAlly)
        {
            this.PacifistCombatMovement(enemies, allies);
            return;
        }
        // Chooses the nearest enemy to advance on. A sleeping enemy is ranked at distance 98 for
        // melee users and skipped by others, unless a Dreamstalker faces it at full health.
        // Adjacent enemies are never chosen, and the kill-order target gets distance 0 so it wins.
        Character bestEnemy = null;
        bool enemyLeftInRange = false;
        int bestDistance = 99;
        foreach (Character enemy in enemies)
        {
            int distance = GridUtility.GetWalkDistanceTo(this.entity.position, enemy.position);
            if (enemy.enchantable != null && enemy.enchantable.HasEnchantment(EnchantmentType.Sleep) && (this.entity.abilitySet == null || !this.entity.abilitySet.HasPassiveFlag(PassiveFlag.Dreamstalker) || enemy.damageable == null || !enemy.damageable.fullHealth))
            {
                if (this.entity.abilitySet != null && this.entity.abilitySet.meleeCombatant)
                {
                    distance = 98;
                }
                else
                {
                    continue;
                }
            }
            if (distance == 1)
            {
                continue;
            }
            if (enemy == this.killOrderTarget)
            {
                distance = 0;
            }
            else if (!this.ConsiderAdvancingOnEnemy(distance, enemy))
            {
                // enemyLeftInRange records that an enemy was left alone on purpose, because it is already in
                // range and in sight.
                enemyLeftInRange = true;
                continue;
            }
            if (distance < bestDistance)
            {
                bestEnemy = enemy;
                bestDistance = distance;
            }
        }
        // The last enemy is recorded only when the enemy came from the visible list, which also
        // covers the kill-order target added above.
        if (bestEnemy != null && this.MoveTowardsTarget(bestEnemy, PathingMode.Short))
        {
            if (enemies.Contains(bestEnemy))
            {
                this.SetLastEnemy(bestEnemy, bestEnemy.position);
            }
            if (this.m_debugReporting)
            {
                Debug.LogWarning("Ai: " + this.entity.name + " tries to move towards an enemy...");
            }
            return;
        }
        // The allies list is widened with group members anywhere on the level. The enemies they
        // see become secondary targets for a Medium-path advance.
        LinkedList<Entity> allGroupMembers = GetAllGroupMembers(Demon.activeLevel.characters, this.entity);
        foreach (Entity member in allGroupMembers)
        {
            Character memberCharacter = member as Character;
            if (memberCharacter != null && !allies.Contains(memberCharacter))
            {
                allies.AddLast(memberCharacter);
            }
        }
        bestEnemy = null;
        bestDistance = 9999;
        LinkedList<Character> enemiesSeenByAllies = new LinkedList<Character>();
        foreach (Character ally in allies)
        {
            if (ally != this.entity && (AreInSameGroup(this, ally.aiController) || this.entity.faction == Faction.Player) && ally.sightTracker != null)
            {
                foreach (Character seen in ally.sightTracker.GetAllVisibleCharacters())
                {
                    // Hostility here is the seen character's reaction toward the ally that sees
                    // it.
                    if (seen.GetReaction(ally) == Reaction.Hostile && !enemiesSeenByAllies.Contains(seen))
                    {
                        enemiesSeenByAllies.AddLast(seen);
                    }
                }
            }
        }
        foreach (Character enemy in enemiesSeenByAllies)
        {
            int distance = GridUtility.GetWalkDistanceTo(this.entity.position, enemy.position);
            if (enemy.enchantable != null && enemy.enchantable.HasEnchantment(EnchantmentType.Sleep) && (this.entity.abilitySet == null || !this.entity.abilitySet.HasPassiveFlag(PassiveFlag.Dreamstalker) || enemy.damageable == null || !enemy.damageable.fullHealth))
            {
                if (this.entity.abilitySet != null && this.entity.abilitySet.meleeCombatant)
                {
                    distance = 98;
                }
                else
                {
                    continue;
                }
            }
            if (enemy == this.killOrderTarget)
            {
                distance = 0;
            }
            else if (!this.ConsiderAdvancingOnEnemy(distance, enemy))
            {
                enemyLeftInRange = true;
                continue;
            }
            if (distance < bestDistance)
            {
                bestEnemy = enemy;
                bestDistance = distance;
            }
        }
        if (bestEnemy != null && this.MoveTowardsTarget(bestEnemy, PathingMode.Medium))
        {
            if (this.m_debugReporting)
            {
                Debug.LogWarning(string.Concat(new object[]
                {
                    "Ai: ",
                    this.entity.name,
                    " tries to move towards an enemy ",
                    bestEnemy.name,
                    "(",
                    bestEnemy.position.x,
                    ",",
                    bestEnemy.position.y,
                    ") an ally sees..."
                }));
            }
            this.SetLastEnemy(bestEnemy, bestEnemy.position);
            return;
        }
        // Holding position applies only when at least one enemy was left alone because it was in
        // range and stamina covers the most expensive ability.
        if (enemyLeftInRange && this.entity.abilitySet.stamina >= this.entity.abilitySet.maximumStaminaCost)
        {
            if (this.m_debugReporting)
            {
                Debug.LogWarning("Ai: " + this.entity.name + " ignored enemies and won't move...");
            }
            return;
        }
        // A follower of a non-player leader replaces its own memory with the leader's, then
        // re-validates it.
        if (this.m_leader != null && this.m_leader.aiController != null && !(this.m_leader as Player != null))
        {
            if (this.m_debugReporting)
            {
                Debug.LogWarning("Ai: " + this.entity.name + " asks its leader for last enemy data...");
            }
            this.m_lastEnemy = this.m_leader.aiController.lastEnemy;
            this.m_lastEnemyPositionMemory = this.m_leader.aiController.lastEnemyPositionMemory;
            this.ValidateLastEnemy();
        }
        // While the remembered cell is not the entity's own cell, the entity walks toward it. If
        // that move fails, the memory is set to its own cell, which hands over to the guessing
        // step below.
        if (this.m_lastEnemy != null && (this.m_lastEnemyPositionMemory.x != this.entity.position.x || this.m_lastEnemyPositionMemory.y != this.entity.position.y))
        {
            // A sleeping last enemy is not chased by non-melee entities, and the turn ends with
            // the current selection.
            if (this.m_lastEnemy.enchantable != null && this.m_lastEnemy.enchantable.HasEnchantment(EnchantmentType.Sleep) && (this.entity.abilitySet == null || !this.entity.abilitySet.HasPassiveFlag(PassiveFlag.Dreamstalker) || this.m_lastEnemy.damageable == null || !this.m_lastEnemy.damageable.fullHealth))
            {
                if (this.entity.abilitySet == null || !this.entity.abilitySet.meleeCombatant)
                {
                    return;
                }
            }
            if (this.MoveTowardsTarget(this.m_lastEnemyPositionMemory, PathingMode.Medium))
            {
                if (this.m_debugReporting)
                {
                    Debug.LogWarning("Ai: " + this.entity.name + " tries to move towards the last enemy it saw, named " + this.m_lastEnemy.messageName + ".");
                    Debug.LogWarning(string.Concat(new object[]
                    {
                        "Ai: ",
                        this.entity.name,
                        " believes it to be at position ",
                        this.m_lastEnemyPositionMemory.x,
                        ",",
                        this.m_lastEnemyPositionMemory.y,
                        "."
                    }));
                }
                return;
            }
            if (this.m_debugReporting)
            {
                Debug.LogWarning("Ai: " + this.entity.name + " failed to move and will instead prepare to give up, or guess.");
            }
            this.m_lastEnemyPositionMemory = this.entity.position;
        }
        // Only leaderless entities guess, and only once they stand on the remembered cell.
        if (this.m_leader == null && this.m_lastEnemy != null && this.m_lastEnemyPositionMemory.x == this.entity.position.x && this.m_lastEnemyPositionMemory.y == this.entity.position.y)
        {
            if (this.m_debugReporting)
            {
                Debug.LogWarning("Ai: " + this.entity.name + " tries to guess where the last enemy it saw, named " + this.m_lastEnemy.messageName + " went.");
            }
            this.m_pursuitCounter++;
            // The chance to give up grows with the counter. Range(0, n) returns 0..n-1, so
            // counters up to 4 never give up, 5 gives up 1 time in 5, and 8 gives up 4 times in 8.
            if (UnityEngine.Random.Range(0, this.m_pursuitCounter) >= 4)
            {
                this.m_lastEnemy = null;
                if (this.m_debugReporting)
                {
                    Debug.LogWarning("Ai: " + this.entity.name + " gives up!");
                }
            }
            else
            {
                // Searches cells within 8 of m_selectedTargetPosition. The visible and hidden
                // lists cache sight results so each cell is tested at most once.
                LinkedList<IVector2> positionsAroundPoint = GridUtility.GetPositionsAroundPoint(this.m_selectedTargetPosition, 1, 8);
                IVector2 guess = new IVector2(this.m_selectedTargetPosition.x, this.m_selectedTargetPosition.y);
                int bestGuessDistance = int.MaxValue;
                LinkedList<IVector2> visibleCells = new LinkedList<IVector2>();
                LinkedList<IVector2> hiddenCells = new LinkedList<IVector2>();
                foreach (IVector2 position in positionsAroundPoint)
                {
                    if (hiddenCells.Contains(position))
                    {
                        continue;
                    }
                    if (!visibleCells.Contains(position))
                    {
                        if (!SightUtility.CanSee(this.entity, this.m_selectedTargetPosition, position))
                        {
                            hiddenCells.AddLast(position);
                            continue;
                        }
                        visibleCells.AddLast(position);
                    }
                    LinkedList<IVector2> positionsAroundPoint2 = GridUtility.GetPositionsAroundPoint(position, 1, 1);
                    foreach (IVector2 neighbour in positionsAroundPoint2)
                    {
                        Cell cell = Demon.activeLevel.GetCell(neighbour);
                        if (cell == null || cell.solid || visibleCells.Contains(neighbour))
                        {
                            continue;
                        }
                        if (!hiddenCells.Contains(neighbour))
                        {
                            if (SightUtility.CanSee(this.entity, this.m_selectedTargetPosition, neighbour))
                            {
                                visibleCells.AddLast(position);
                                continue;
                            }
                            hiddenCells.AddLast(position);
                        }
                        // A guess costs its sight distance from the search point, plus 8 when it
                        // lies closer to the entity than to that point. For example, a cell 3 from
                        // the point and 2 from the entity costs 11.
                        int guessDistance = GridUtility.GetSightDistanceTo(this.m_selectedTargetPosition, neighbour);
                        int distanceFromEntity = GridUtility.GetSightDistanceTo(this.entity.position, neighbour);
                        if (distanceFromEntity < guessDistance)
                        {
                            guessDistance += 8;
                        }
                        if (guessDistance < bestGuessDistance)
                        {
                            bestGuessDistance = guessDistance;
                            guess = neighbour;
                        }
                    }
                }
                this.m_lastEnemyPositionMemory = new IVector2(guess.x, guess.y);
                if (this.m_debugReporting)
                {
                    Debug.LogWarning("Ai: " + this.entity.name + " can't find that enemy, guesses at " + this.m_lastEnemyPositionMemory.x + "," + this.m_lastEnemyPositionMemory.y + ".");
                }
                // A guess that lands back on the search point means there is nowhere left to look,
                // so the enemy is forgotten.
                if (this.m_lastEnemyPositionMemory.x == this.m_selectedTargetPosition.x && this.m_lastEnemyPositionMemory.y == this.m_selectedTargetPosition.y)
                {
                    this.m_lastEnemy = null;
                }
            }
            if (this.m_lastEnemy != null && this.MoveTowardsTarget(this.m_lastEnemyPositionMemory, PathingMode.Medium))
            {
                if (this.m_debugReporting)
                {
                    Debug.LogWarning("Ai: " + this.entity.name + " tries to move towards the last enemy it saw, named " + this.m_lastEnemy.messageName + ".");
                }
                return;
            }
        }
        // Any last enemy still remembered here could not be reached, so it is dropped.
        if (this.m_lastEnemy != null)
        {
            if (this.m_debugReporting)
            {
                Debug.Log("Ai: " + this.entity.name + " gave up on looking for " + this.m_lastEnemy.messageName + "...");
            }
            this.m_lastEnemy = null;
        }
        // Enemies that allies see but that are out of reach keep the entity in place instead of
        // wandering.
        if (enemiesSeenByAllies.Count > 0)
        {
            return;
        }
        // A charmed entity neither follows nor wanders.
        if (this.entity.enchantable != null && this.entity.enchantable.HasEnchantment(EnchantmentType.Charm))
        {
            return;
        }
        if (this.leader != null)
        {
            if (this.m_debugReporting)
            {
                Debug.LogWarning("Ai: " + this.entity.name + " tries to follow its leader...");
            }
            // A pacifist already within 2 steps of a leader it can see takes a random step only if
            // that step lands exactly 2 from the leader. Otherwise it passes.
            if (this.entity.abilitySet.isPacifist && GridUtility.GetWalkDistanceTo(this.entity.position, this.leader.position) <= 2 && this.entity.sightTracker.CanSee(this.leader as Character))
            {
                this.WanderRandomly();
                if (GridUtility.GetWalkDistanceTo(this.leader.position, this.m_selectedTargetPosition) != 2)
                {
                    this.m_selectedActiveAbility = CommonAbilitySet.Get(CommonAbilityId.BasicPass);
                    this.m_selectedTargetPosition = this.entity.position;
                    this.m_selectedParameter = -1;
                }
                return;
            }
            this.FollowTarget(this.leader);
            return;
        }
        Character missingAlly = null;
        int missingAllyDistance = 9999;
        // Looks for the nearest out-of-sight group member to travel toward.
        if (this.leader == null && 0 >= allGroupMembers.Count && this.entity.sightTracker != null)
        {
            foreach (Entity groupMember in allGroupMembers)
            {
                if (!this.entity.sightTracker.CanSee(groupMember as Character))
                {
                    int walkDistanceTo = GridUtility.GetWalkDistanceTo(this.entity.position, groupMember.position);
                    if (walkDistanceTo < missingAllyDistance)
                    {
                        missingAlly = null;
                        missingAllyDistance = walkDistanceTo;
                    }
                }
            }
            if (missingAlly != null && this.MoveTowardsTarget(missingAlly, PathingMode.Travel))
            {
                if (this.m_debugReporting)
                {
                    Debug.LogWarning("Ai: " + this.entity.name + " tries to find a missing ally...");
                }
                return;
            }
        }
        // Last resort. The result is ignored, and a failed wander leaves the default pass.
        this.Wander();
        if (this.m_debugReporting)
        {
            Debug.LogWarning("Ai: " + this.entity.name + " tries wander aimlessly...");
        }
    }

    /// <summary>
    /// Returns false, meaning stay put, only when ignoring is allowed, the entity is not a minion
    /// and has an ability set, the distance is within both its shortest aimed and shortest hostile
    /// ability range, and the enemy is a minion or there is a clear line of fire within 8.
    /// </summary>
    protected bool ConsiderAdvancingOnEnemy(int distance, Entity enemy)
    {
        if (!this.canIgnoreEnemies)
        {
            return true;
        }
        if (this.entity.abilitySet == null || this.entity.rank == CharacterRank.Minion)
        {
            return true;
        }
        if (distance <= this.entity.abilitySet.shortestAimedHostileAbilityRange && (enemy.rank == CharacterRank.Minion || SightUtility.HasClearLineOfFire(this.entity.position, enemy.position, 8)) && distance <= this.entity.abilitySet.shortestHostileAbilityRange)
        {
            if (this.m_debugReporting)
            {
                Debug.LogWarning("Ai: " + this.entity.name + " won't move towards " + enemy.messageName + " , already in range and in sight...");
            }
            return false;
        }
        return true;
    }

    /// <summary>
    /// An unseen leader is approached first. Otherwise the entity moves toward the farthest group
    /// ally more than 3 steps away, or any ally for the player's faction. It passes instead if that
    /// step would lose sight of the leader. With no such ally it passes.
    /// </summary>
    protected void PacifistCombatMovement(LinkedList<Character> enemies, LinkedList<Character> allies)
    {
        if (this.m_debugReporting)
        {
            Debug.LogWarning("Ai: " + this.entity.name + " tries to perform pacifist movement...");
        }
        if (this.leader != null && !this.entity.sightTracker.CanSee(leader as Character))
        {
            this.MoveTowardsTarget(this.leader, PathingMode.Medium);
            return;
        }
        Character farthestAlly = null;
        int farthestDistance = 3;
        foreach (Character ally in allies)
        {
            if (ally != this.entity && (AreInSameGroup(this, ally.aiController) || this.entity.faction == Faction.Player))
            {
                int walkDistanceTo = GridUtility.GetWalkDistanceTo(this.entity.position, ally.position);
                if (walkDistanceTo > farthestDistance)
                {
                    farthestAlly = ally;
                    farthestDistance = walkDistanceTo;
                }
            }
        }
        if (farthestAlly != null)
        {
            if (this.MoveTowardsTarget(farthestAlly, PathingMode.Short) && this.leader != null && !SightUtility.CanSee(this.entity, this.m_selectedTargetPosition, this.leader.position))
            {
                this.m_selectedActiveAbility = CommonAbilitySet.Get(CommonAbilityId.BasicPass);
                this.m_selectedTargetPosition = this.entity.position;
                this.m_selectedParameter = -1;
            }
        }
        else
        {
            this.m_selectedActiveAbility = CommonAbilitySet.Get(CommonAbilityId.BasicPass);
            this.m_selectedTargetPosition = this.entity.position;
            this.m_selectedParameter = -1;
        }
    }

    /// <summary>
    /// Leaves the pass that ProcessTurn selected, so a passive entity never acts in this mode.
    /// </summary>
    protected void ProcessPassiveTurn(LinkedList<Character> enemies, LinkedList<Character> allies)
    {
    }

    /// <summary>
    /// Always flees from the player character. A charmed entity passes instead.
    /// </summary>
    protected void ProcessFleeingTurn(LinkedList<Character> enemies, LinkedList<Character> allies)
    {
        if (this.entity.enchantable != null && this.entity.enchantable.HasEnchantment(EnchantmentType.Charm))
        {
            return;
        }
        this.MoveAwayFromTarget(Demon.player, PathingMode.Short);
    }

    /// <summary>
    /// Expects leader to be set. An unseen leader is reached by Travel path. Otherwise the entity
    /// tries the forced direction, then its component directions, then adjacent and perpendicular
    /// directions that do not lengthen the path to the leader. triedDirections prevents any
    /// direction from being tested twice.
    /// </summary>
    protected void ProcessForcedFollowTurn(LinkedList<Character> enemies, LinkedList<Character> allies)
    {
        LinkedList<GridDirection> triedDirections = new LinkedList<GridDirection>();
        IVector2 position = this.entity.position;
        if (!this.entity.sightTracker.CanSee(this.leader.position))
        {
            this.MoveTowardsTarget(this.leader.position, PathingMode.Travel);
            return;
        }
        position.ApplyDirection(this.m_forcedFollowDirection);
        if (Demon.activeLevel.CanEntityMoveTo(this.entity, position))
        {
            this.MoveTowardsTarget(position, PathingMode.Short);
            return;
        }
        triedDirections.AddLast(this.m_forcedFollowDirection);
        foreach (GridDirection gridDirection in GridUtility.GetComponentDirections(this.m_forcedFollowDirection))
        {
            if (!triedDirections.Contains(gridDirection))
            {
                position = this.entity.position;
                position.ApplyDirection(gridDirection);
                if (Demon.activeLevel.CanEntityMoveTo(this.entity, position))
                {
                    this.MoveTowardsTarget(position, PathingMode.Short);
                    return;
                }
                triedDirections.AddLast(gridDirection);
            }
        }
        int pathDistanceTo = PathingUtility.GetPathDistanceTo(this.entity, this.entity.position, this.leader.position, PathingMode.Travel, true);
        foreach (GridDirection gridDirection2 in GridUtility.GetAdjacentDirections(this.m_forcedFollowDirection))
        {
            if (triedDirections.Contains(gridDirection2))
            {
                continue;
            }
            position = this.entity.position;
            position.ApplyDirection(gridDirection2);
            if (PathingUtility.GetPathDistanceTo(this.entity, position, this.leader.position, PathingMode.Travel, true) <= pathDistanceTo && Demon.activeLevel.CanEntityMoveTo(this.entity, position))
            {
                this.MoveTowardsTarget(position, PathingMode.Short);
                return;
            }
            triedDirections.AddLast(gridDirection2);
        }
        foreach (GridDirection gridDirection3 in GridUtility.GetPerpendicularDirections(this.m_forcedFollowDirection))
        {
            if (triedDirections.Contains(gridDirection3))
            {
                continue;
            }
            position = this.entity.position;
            position.ApplyDirection(gridDirection3);
            if (PathingUtility.GetPathDistanceTo(this.entity, position, this.leader.position, PathingMode.Travel, true) <= pathDistanceTo && Demon.activeLevel.CanEntityMoveTo(this.entity, position))
            {
                this.MoveTowardsTarget(position, PathingMode.Short);
                return;
            }
            triedDirections.AddLast(gridDirection3);
        }
        // Fallback when every direction failed. It aims at the last position tried.
        this.MoveTowardsTarget(position, PathingMode.Travel);
    }

    /// <summary>
    /// A missing target drops the entity back to Normal mode for this same turn. A target that is
    /// not in combat, whether AI or player party, is simply followed.
    /// </summary>
    protected void ProcessFollowTargetTurn(LinkedList<Character> enemies, LinkedList<Character> allies)
    {
        if (this.m_followTarget == null)
        {
            this.SetMode(AiMode.Normal);
            this.ProcessNormalTurn(enemies, allies);
            return;
        }
        if ((this.m_followTarget.aiController == null || !this.m_followTarget.aiController.inCombat) && (this.m_followTarget.playerController == null || !this.m_followTarget.playerController.IsPartyInCombat()))
        {
            this.FollowTarget(this.m_followTarget);
            return;
        }
        // In combat the entity steps away from the visible target, accepting a step that stays
        // within 4 of it or no farther than now. It gives up after 4 directions.
        if (this.entity.sightTracker != null)
        {
            LinkedList<IVector2> targetPositions = new LinkedList<IVector2>();
            foreach (Character character in this.entity.sightTracker.GetAllVisibleCharacters())
            {
                if (character == this.m_followTarget)
                {
                    targetPositions.AddLast(character.position);
                }
            }
            LinkedList<GridDirection> directionsAwayFromPoints = GridUtility.GetDirectionsAwayFromPoints(this.entity.position, targetPositions, 4);
            int triesLeft = 4;
            foreach (GridDirection direction in directionsAwayFromPoints)
            {
                IVector2 step = new IVector2(this.entity.position.x, this.entity.position.y);
                step.ApplyDirection(direction);
                int walkDistanceTo = GridUtility.GetWalkDistanceTo(this.m_followTarget.position, step);
                if ((walkDistanceTo < 4 || walkDistanceTo <= GridUtility.GetWalkDistanceTo(this.m_followTarget.position, this.entity.position)) && this.MoveTowardsTarget(step, PathingMode.Short))
                {
                    return;
                }
                triesLeft--;
                if (triesLeft == 0)
                {
                    return;
                }
            }
        }
    }

    /// <summary>
    /// Turns the saved uids back into references. A uid that is not in linkData leaves the field as
    /// it is. A Summoner leader also refreshes the capture indicator.
    /// </summary>
    public void Relink(Dictionary<int, Entity> linkData)
    {
        if (linkData.ContainsKey(this.m_leaderUid))
        {
            this.leader = linkData[this.m_leaderUid];
            if (this.leader as Summoner != null && this.entity.captureable != null)
            {
                this.entity.captureable.UpdateIndicator();
            }
        }
        if (linkData.ContainsKey(this.m_killOrderTargetUid))
        {
            this.m_killOrderTarget = linkData[this.m_killOrderTargetUid];
        }
        if (linkData.ContainsKey(this.m_lastEnemyUid))
        {
            this.m_lastEnemy = linkData[this.m_lastEnemyUid];
        }
        if (linkData.ContainsKey(this.m_followTargetUid))
        {
            this.m_followTarget = linkData[this.m_followTargetUid];
        }
    }

    /// <summary>
    /// A different last enemy that is still a visible character is kept. Otherwise the new enemy is
    /// recorded and passed on to the leader.
    /// </summary>
    public void ReportEnemySighting(Character enemy)
    {
        if (this.m_debugReporting)
        {
            Debug.LogWarning("Ai: " + this.entity.name + " sees an enemy...");
        }
        if (this.m_lastEnemy != null && this.m_lastEnemy != enemy && this.m_lastEnemy as Character != null && this.entity.sightTracker != null && this.entity.sightTracker.CanSee(this.m_lastEnemy as Character))
        {
            return;
        }
        this.SetLastEnemy(enemy, enemy.position);
        if (this.m_debugReporting)
        {
            Debug.LogWarning("Ai: " + this.entity.name + " makes note of it...");
        }
    }

    /// <summary>
    /// Called on the leader by SetLastEnemy. A leader with no memory adopts the sighting and
    /// restarts its pursuit. If it already tracks the same enemy, only the position is updated.
    /// Other enemies are ignored, and nothing is passed further up.
    /// </summary>
    protected void ReportEnemySightingToLeader(Entity enemy, IVector2 position)
    {
        if (this.m_lastEnemy == null)
        {
            this.m_lastEnemy = enemy;
            this.m_lastEnemyPositionMemory = position;
            this.m_pursuitCounter = 0;
            return;
        }
        if (this.m_lastEnemy == enemy)
        {
            this.m_lastEnemyPositionMemory = position;
        }
    }

    /// <summary>
    /// Clears targets, memory, countdowns and the leader, and returns to Normal mode. Stored uids,
    /// the forced direction, the pending selection and the inspector flags are kept.
    /// </summary>
    public void Reset()
    {
        this.m_followTarget = null;
        this.m_killOrderTarget = null;
        this.m_ignoreEnemyDisabled = 0;
        this.m_lastEnemy = null;
        this.m_lastEnemyPositionMemory = new IVector2(0, 0);
        this.m_playerPacifistEvaluation = 0;
        this.m_playerPacifistStep = new IVector2(-1, -1);
        this.m_pursuitCounter = 0;
        this.m_leader = null;
        this.m_mode = AiMode.Normal;
    }

    /// <summary>
    /// References are written only when non-null with a uid other than -1. The position memory is
    /// written only alongside a last enemy. The pending selection and the pacifist step are not
    /// saved, since each turn rebuilds them.
    /// </summary>
    public override XmlNode SaveToXmlNode(XmlDocument document)
    {
        XmlNode xmlNode = document.CreateElement("AiController");
        XmlUtility.AddInnerTextNode(xmlNode, "forcedFollowDirection", this.m_forcedFollowDirection.ToString());
        XmlUtility.AddInnerTextNode(xmlNode, "ignoreEnemyDisabled", this.m_ignoreEnemyDisabled.ToString());
        if (this.m_leader != null && this.m_leader.uid != -1)
        {
            XmlUtility.AddInnerTextNode(xmlNode, "leaderUid", this.m_leader.uid.ToString());
        }
        if (this.m_killOrderTarget != null && this.m_killOrderTarget.uid != -1)
        {
            XmlUtility.AddInnerTextNode(xmlNode, "killOrderTargetUid", this.m_killOrderTarget.uid.ToString());
        }
        if (this.m_lastEnemy != null && this.m_lastEnemy.uid != -1)
        {
            XmlUtility.AddInnerTextNode(xmlNode, "lastEnemyUid", this.m_lastEnemy.uid.ToString());
            xmlNode.AppendChild(this.m_lastEnemyPositionMemory.SaveToXmlNode(document, "lastEnemyPositionMemory"));
        }
        if (this.m_followTarget != null && this.m_followTarget.uid != -1)
        {
            XmlUtility.AddInnerTextNode(xmlNode, "followTargetUid", this.m_followTarget.uid.ToString());
        }
        XmlUtility.AddInnerTextNode(xmlNode, "pursuitCounter", this.m_pursuitCounter.ToString());
        XmlUtility.AddInnerTextNode(xmlNode, "mode", this.m_mode.ToString());
        return xmlNode;
    }

    /// <summary>
    /// With no enemies seen by the entity or its allies, only restorative abilities stay in the
    /// running. Targeted abilities (no area, no movement) are scored on each enemy and ally cell,
    /// and others on every cell they can target. Only scores above 0 compete, and ties keep the
    /// first found. Returns false without touching the selection when nothing qualifies.
    /// </summary>
    protected bool SelectAbilityToUse(LinkedList<Character> enemies, LinkedList<Character> allies)
    {
        LinkedList<ActiveAbility> allActiveAbilities = this.entity.abilitySet.GetAllActiveAbilities();
        bool alliesSeeEnemies = false;
        foreach (Character ally in allies)
        {
            if (ally.sightTracker.enemiesInSight)
            {
                alliesSeeEnemies = true;
                break;
            }
        }
        if (enemies.Count <= 0 && !alliesSeeEnemies)
        {
            LinkedList<ActiveAbility> nonRestorative = new LinkedList<ActiveAbility>();
            foreach (ActiveAbility ability in allActiveAbilities)
            {
                if (!ability.restorative)
                {
                    nonRestorative.AddLast(ability);
                }
            }
            foreach (ActiveAbility ability in nonRestorative)
            {
                allActiveAbilities.Remove(ability);
            }
        }
        ActiveAbility bestAbility = null;
        Character targetEnemy = null;
        IVector2 selectedTargetPosition = new IVector2(-1, -1);
        int bestScore = -10000;
        foreach (ActiveAbility ability in allActiveAbilities)
        {
            if (ability.area == AreaType.None && !ability.HasEffectOfType<MoveEffect>())
            {
                foreach (Character enemy in enemies)
                {
                    int score = this.EvaluateAbilityCharacterCombo(ability, enemy);
                    // A pacifist with a kill order randomly drops non-aggro abilities scoring
                    // under 10000. The roll goes from 0 to 5000, so scores at or below 5000 are
                    // dropped and 7500 survives about half the time.
                    if (this.killOrderTarget != null && this.entity.abilitySet.isPacifist && ability != null && !ability.aggro && score < 10000 && UnityEngine.Random.Range(0, 5001) > score - 5000)
                    {
                        score = 0;
                    }
                    if (score > 0 && score > bestScore)
                    {
                        bestAbility = ability;
                        targetEnemy = enemy;
                        selectedTargetPosition = enemy.position;
                        bestScore = score;
                    }
                }
                foreach (Character ally in allies)
                {
                    int score = this.EvaluateAbilityCharacterCombo(ability, ally);
                    if (this.killOrderTarget != null && this.entity.abilitySet.isPacifist && ability != null && !ability.aggro && score < 10000 && UnityEngine.Random.Range(0, 5001) > score - 5000)
                    {
                        score = 0;
                    }
                    if (score > 0 && score > bestScore)
                    {
                        bestAbility = ability;
                        targetEnemy = null;
                        selectedTargetPosition = ally.position;
                        bestScore = score;
                    }
                }
            }
            else
            {
                LinkedList<IVector2> possibleTargetPositions = ability.GetPossibleTargetPositions(this.entity, -1);
                foreach (IVector2 targetPosition in possibleTargetPositions)
                {
                    int score = this.EvaluateAbilityPositionCombo(ability, targetPosition);
                    if (this.killOrderTarget != null && this.entity.abilitySet.isPacifist && ability != null && !ability.aggro && score < 10000 && UnityEngine.Random.Range(0, 5001) > score - 5000)
                    {
                        score = 0;
                    }
                    if (score > 0 && score > bestScore)
                    {
                        bestAbility = ability;
                        targetEnemy = null;
                        selectedTargetPosition = targetPosition;
                        bestScore = score;
                    }
                }
            }
        }
        if (bestAbility != null)
        {
            // Only a hit on an actual enemy updates the last enemy, and through it the leader.
            if (targetEnemy != null && enemies.Contains(targetEnemy))
            {
                this.SetLastEnemy(targetEnemy, targetEnemy.position);
            }
            this.m_selectedAbilityEvaluation = bestScore;
            this.m_selectedActiveAbility = bestAbility;
            this.m_selectedTargetPosition = selectedTargetPosition;
            this.m_selectedParameter = -1;
            return true;
        }
        return false;
    }

    /// <summary>
    /// Summoner actions in order of priority: consuming a stored demon when at or below 40% health
    /// (score 20000000), dismissing the weakest active (250000), and summoning (100000). Charmed
    /// summoners, and summoners with no stable, do nothing.
    /// </summary>
    public bool SelectSummonerAbilityToUse()
    {
        if (m_debugReporting)
        {
            Debug.LogWarning("Ai:" + entity.name + " is evaluating summoner actions...");
        }
        Summoner summoner = entity as Summoner;
        if (summoner == null || summoner.stableCount <= 0 || (entity.enchantable != null && entity.enchantable.HasEnchantment(EnchantmentType.Charm)))
        {
            if (m_debugReporting)
            {
                Debug.Log("Ai:" + entity.name + " cannot take summoner actions at this time.");
            }
            return false;
        }
        // Prefers the most wounded non-unique inactive at or below 26% base health whose maximum
        // health is above 35%. Failing that, it takes any non-unique one above that maximum, again
        // the lowest.
        if (summoner.HasUpgradeFlag(UpgradeFlag.ConsumeDemon) && entity.damageable != null && entity.damageable.percentHealth <= 40)
        {
            Character consumeTarget = null;
            int lowestHealth = 255;
            foreach (Character inactive in summoner.inactives)
            {
                if (!inactive.unique && (inactive.damageable != null && inactive.damageable.basePercentHealth <= 26 && inactive.damageable.percentMaximumHealth > 35) && inactive.damageable.basePercentHealth < lowestHealth)
                {
                    consumeTarget = inactive;
                    lowestHealth = inactive.damageable.basePercentHealth;
                }
            }
            if (consumeTarget == null)
            {
                foreach (Character inactive in summoner.inactives)
                {
                    if (!inactive.unique && inactive.damageable != null && inactive.damageable.percentMaximumHealth > 35 && inactive.damageable.basePercentHealth < lowestHealth)
                    {
                        consumeTarget = inactive;
                        lowestHealth = inactive.damageable.basePercentHealth;
                    }
                }
            }
            int slotOfCharacter = -1;
            if (consumeTarget != null)
            {
                slotOfCharacter = summoner.GetSlotOfCharacter(consumeTarget);
            }
            if (consumeTarget != null && CommonAbilitySet.Get(CommonAbilityId.ConsumeDemon).CanUse(entity, entity.position, slotOfCharacter, false))
            {
                m_selectedAbilityEvaluation = 20000000;
                m_selectedActiveAbility = CommonAbilitySet.Get(CommonAbilityId.ConsumeDemon);
                m_selectedTargetPosition = entity.position;
                m_selectedParameter = slotOfCharacter;
                return true;
            }
        }
        LinkedList<Character> summonables;
        LinkedList<Character> decayingSummonables;
        summoner.GetAdvisableSummonables(out summonables, out decayingSummonables);
        if (summonables.Count <= 0)
        {
            if (decayingSummonables.Count > 0)
            {
                // Decaying summonables are used only when no other advisable ones exist.
                summonables = new LinkedList<Character>(decayingSummonables);
            }
            else
            {
                if (m_debugReporting)
                {
                    Debug.Log("Ai:" + entity.name + " has no inactive allies worth summoning.");
                }
                return false;
            }
        }
        // Weakness score for each active: base health, minus 25 if disabled or losing a turn,
        // minus any stamina shortfall. Only scores under 41 qualify. For example, 50% health,
        // disabled and 10 stamina short gives 15. slot counts every active, including those
        // skipped for having no damageable.
        int lowestScore = 41;
        int index = -1;
        int slot = -1;
        foreach (Character active in summoner.actives)
        {
            int score = 41;
            slot++;
            if (active.damageable == null)
            {
                continue;
            }
            score = active.damageable.basePercentHealth;
            if (active.enchantable != null && (active.enchantable.AnyDisablingEnchantment() || active.enchantable.AnyLoseATurnEnchantment()))
            {
                score -= 25;
            }
            if (active.abilitySet != null && active.abilitySet.stamina < active.abilitySet.maximumStaminaCost)
            {
                score -= active.abilitySet.maximumStaminaCost - active.abilitySet.stamina;
            }
            if (score < lowestScore)
            {
                lowestScore = score;
                index = slot;
            }
        }
        // Dismissing overrides the current selection unless that already scores 250000 or more and
        // the summoner lacks QuickDismiss.
        if (index != -1 && CommonAbilitySet.Get(CommonAbilityId.Unsummon).CanUse(entity, entity.position, index, false) && (m_selectedAbilityEvaluation < 250000 || summoner.HasUpgradeFlag(UpgradeFlag.QuickDismiss)))
        {
            m_selectedAbilityEvaluation = 250000;
            m_selectedActiveAbility = CommonAbilitySet.Get(CommonAbilityId.Unsummon);
            m_selectedTargetPosition = entity.position;
            m_selectedParameter = index;
            return true;
        }
        if (index != -1 && CommonAbilitySet.Get(CommonAbilityId.Unsummon).CanUse(entity, entity.position, index, false) && (m_selectedAbilityEvaluation < 250000 || summoner.HasUpgradeFlag(UpgradeFlag.QuickDismiss)))
        {
            m_selectedAbilityEvaluation = 250000;
            m_selectedActiveAbility = CommonAbilitySet.Get(CommonAbilityId.Unsummon);
            m_selectedTargetPosition = entity.position;
            m_selectedParameter = index;
            return true;
        }
        // Summoning yields to any pending action scoring 100000 or more unless the summoner has
        // QuickSummon.
        if (m_selectedActiveAbility != null && m_selectedAbilityEvaluation >= 100000 && !summoner.HasUpgradeFlag(UpgradeFlag.QuickSummon))
        {
            if (m_debugReporting)
            {
                Debug.Log("Ai:" + entity.name + " has more important things to do than summon.");
            }
            return false;
        }
        // Summons the summonable with the highest positive evaluation at a cell from
        // FindSummonPositionForCharacter. The Summon ability's CanUse decides whether that cell
        // works.
        if (summoner.activeCount < summoner.desiredActives && summonables.Count > 0)
        {
            int bestEval = 0;
            Character bestInactive = null;
            foreach (Character inactive in summonables)
            {
                int eval = AiEvaluationUtility.EvaluateInactiveForSummoning(summoner, inactive);
                if (eval > bestEval)
                {
                    bestEval = eval;
                    bestInactive = inactive;
                }
            }
            if (bestInactive == null)
            {
                if (m_debugReporting)
                {
                    Debug.Log("Ai:" + entity.name + " does not have an ally worth summoning.");
                }
                return false;
            }
            IVector2 summonPosition = FindSummonPositionForCharacter(bestInactive);
            if (CommonAbilitySet.Get(CommonAbilityId.Summon).CanUse(entity, summonPosition, summoner.GetSlotOfCharacter(bestInactive), true))
            {
                m_selectedAbilityEvaluation = 100000;
                m_selectedActiveAbility = CommonAbilitySet.Get(CommonAbilityId.Summon);
                m_selectedTargetPosition = summonPosition;
                m_selectedParameter = summoner.GetSlotOfCharacter(bestInactive);
                return true;
            }
            if (m_debugReporting)
            {
                Debug.Log("Ai:" + entity.name + " failed to use a summoning ability.");
            }
        }
        return false;
    }

    /// <summary>
    /// Out of combat the range is capped at 2 and a random visible cell without collision is
    /// returned. In combat, candidates must also lie within one step more than the entity's own
    /// distance to the player: an entity 4 from the player allows cells up to 5 away. (-1,-1) means
    /// no cell.
    /// </summary>
    protected IVector2 FindSummonPositionForCharacter(Character target)
    {
        int maxRangeForUser = CommonAbilitySet.Get(CommonAbilityId.Summon).GetMaxRangeForUser(entity);
        if (!inCombat && maxRangeForUser > 2)
        {
            maxRangeForUser = 2;
        }
        int playerDistanceLimit = 1 + GridUtility.GetWalkDistanceTo(entity.position, Demon.player.position);
        LinkedList<IVector2> positionsAroundPoint = GridUtility.GetPositionsAroundPoint(entity.position, 1, maxRangeForUser);
        LinkedList<IVector2> candidates = new LinkedList<IVector2>();
        foreach (IVector2 position in positionsAroundPoint)
        {
            if (entity.sightTracker == null || !entity.sightTracker.CanSee(position))
            {
                continue;
            }
            Cell cell = Demon.activeLevel.GetCell(position);
            if (cell == null || cell.collision)
            {
                continue;
            }
            if (inCombat)
            {
                int walkDistanceTo = GridUtility.GetWalkDistanceTo(position, Demon.player.position);
                if (walkDistanceTo > playerDistanceLimit)
                {
                    continue;
                }
            }
            candidates.AddLast(position);
        }
        if (!inCombat || entity.sightTracker == null)
        {
            if (candidates.Count > 0)
            {
                return new List<IVector2>(candidates)[UnityEngine.Random.Range(0, candidates.Count)];
            }
            return new IVector2(-1, -1);
        }
        else
        {
            LinkedList<IVector2> preferred = null;
            bool keepAway = true;
            // Short-range fighters (longest hostile range 3 or less, using physical or magical
            // power) prefer cells next to hostiles. Everyone else prefers cells not next to any
            // hostile.
            if (target.abilitySet != null && target.abilitySet.longestHostileAbilityRange <= 3 && (target.abilitySet.usesPhysicalPower || target.abilitySet.usesMagicalPower))
            {
                keepAway = false;
            }
            if (keepAway)
            {
                preferred = new LinkedList<IVector2>(candidates);
            }
            else
            {
                preferred = new LinkedList<IVector2>();
            }
            foreach (Character hostile in entity.sightTracker.GetAllVisibleCharacters())
            {
                if (entity.GetReaction(hostile) == Reaction.Hostile)
                {
                    LinkedList<IVector2> positionsAroundPoint2 = GridUtility.GetPositionsAroundPoint(hostile.position, 1, 1);
                    foreach (IVector2 position in positionsAroundPoint2)
                    {
                        if (candidates.Contains(position))
                        {
                            if (keepAway)
                            {
                                preferred.Remove(position);
                            }
                            else
                            {
                                // A cell next to several hostiles is added once per hostile, which
                                // raises its chance in the random pick.
                                preferred.AddLast(position);
                            }
                        }
                    }
                }
            }
            if (preferred.Count > 0)
            {
                return new List<IVector2>(preferred)[UnityEngine.Random.Range(0, preferred.Count)];
            }
            if (candidates.Count > 0)
            {
                return new List<IVector2>(candidates)[UnityEngine.Random.Range(0, candidates.Count)];
            }
            return new IVector2(-1, -1);
        }
    }

    /// <summary>
    /// Records the sighting and passes it to the leader's controller, if there is one.
    /// </summary>
    protected void SetLastEnemy(Entity enemy, IVector2 position)
    {
        this.m_lastEnemy = enemy;
        this.m_lastEnemyPositionMemory = position;
        if (this.m_leader != null && this.m_leader.aiController != null)
        {
            this.m_leader.aiController.ReportEnemySightingToLeader(enemy, position);
        }
    }

    /// <summary>
    /// Only modes that need no extra data are accepted here. Others are refused with a warning and
    /// the mode is left unchanged.
    /// </summary>
    public void SetMode(AiMode newMode)
    {
        switch (newMode)
        {
            case AiMode.Normal:
            case AiMode.Passive:
            case AiMode.Fleeing:
                this.m_mode = newMode;
                return;
        }
        Debug.LogWarning("AiController.SetMode: " + newMode.ToString() + " cannot be set with no parameters.");
    }

    /// <summary>
    /// Accepts only FollowTarget. A null target makes the next FollowTarget turn fall back to
    /// Normal mode.
    /// </summary>
    public void SetMode(AiMode newMode, Entity target)
    {
        if (newMode == AiMode.FollowTarget)
        {
            this.m_mode = newMode;
            this.m_followTarget = target;
            return;
        }
        Debug.LogWarning("AiController.SetMode: " + newMode.ToString() + " cannot be set with an entity parameter.");
    }

    /// <summary>
    /// Accepts only ForcedFollow. A charmed entity silently stays in its current mode. Entering the
    /// mode forgets the last enemy.
    /// </summary>
    public void SetMode(AiMode newMode, GridDirection direction)
    {
        if (newMode == AiMode.ForcedFollow)
        {
            if (this.entity.enchantable != null && this.entity.enchantable.HasEnchantment(EnchantmentType.Charm))
            {
                return;
            }
            this.m_mode = newMode;
            this.m_forcedFollowDirection = direction;
            this.m_lastEnemy = null;
            return;
        }
        Debug.LogWarning("AiController.SetMode: " + newMode.ToString() + " cannot be set with a direction parameter.");
    }

    /// <summary>
    /// Clears the memory when the enemy has left the level or is no longer hostile, and also clears
    /// any last enemy while the entity is charmed. It clears it when it differs from the kill-order
    /// target, or when it is the player's non-defeat capture target for the player's side. For the
    /// Player entity, the enemy must also be seen by the player or one of its actives.
    /// </summary>
    protected void ValidateLastEnemy()
    {
        if (this.m_lastEnemy == null)
        {
            return;
        }
        if (!Demon.activeLevel.Contains(this.m_lastEnemy))
        {
            this.m_lastEnemy = null;
            return;
        }
        if (this.entity.GetReaction(this.m_lastEnemy) != Reaction.Hostile || (this.entity.GetReaction(this.m_lastEnemy) != Reaction.Friendly && this.entity.enchantable != null && this.entity.enchantable.HasEnchantment(EnchantmentType.Charm)))
        {
            this.m_lastEnemy = null;
            return;
        }
        if (this.m_killOrderTarget != null && this.m_lastEnemy != this.m_killOrderTarget)
        {
            this.m_lastEnemy = null;
            return;
        }
        if (this.entity.faction == Faction.Player && this.m_lastEnemy == Demon.player.captureTargetEntity && !(Demon.player.captureTarget is DefeatCaptureable))
        {
            this.m_lastEnemy = null;
            return;
        }
        Player player = this.entity as Player;
        if (player != null)
        {
            bool enemySeen = false;
            foreach (Character active in player.actives)
            {
                if (active.sightTracker != null && active.sightTracker.GetAllVisibleCharacters().Contains(this.m_lastEnemy as Character))
                {
                    enemySeen = true;
                    break;
                }
            }
            if (!enemySeen && this.entity.sightTracker != null && this.entity.sightTracker.GetAllVisibleCharacters().Contains(this.m_lastEnemy as Character))
            {
                enemySeen = true;
            }
            if (!enemySeen)
            {
                this.m_lastEnemy = null;
            }
        }
    }

    /// <summary>
    /// Clears the order when the target is gone from the level or is no longer hostile, or when it
    /// is the player's non-defeat capture target for the player's side.
    /// </summary>
    protected void ValidateKillOrderTarget()
    {
        if (this.m_killOrderTarget == null || !Demon.activeLevel.Contains(this.m_killOrderTarget))
        {
            this.m_killOrderTarget = null;
            return;
        }
        if (!Demon.activeLevel.Contains(this.m_killOrderTarget))
        {
            this.m_killOrderTarget = null;
            return;
        }
        if (this.entity.GetReaction(this.m_killOrderTarget) != Reaction.Hostile)
        {
            this.m_killOrderTarget = null;
            return;
        }
        if (this.entity.faction == Faction.Player && this.m_killOrderTarget == Demon.player.captureTargetEntity && !(Demon.player.captureTarget is DefeatCaptureable))
        {
            this.m_killOrderTarget = null;
            return;
        }
    }

    /// <summary>
    /// Enemy-faction entities spread out from each other, and all others wander at random.
    /// </summary>
    protected bool Wander()
    {
        if (this.entity.faction != Faction.Enemy)
        {
            return this.WanderRandomly();
        }
        return this.WanderSpreadOut();
    }

    /// <summary>
    /// Picks a random nearby cell and takes one Short-path step toward it. Returns false, with the
    /// selection unchanged, when that step cannot be made.
    /// </summary>
    protected bool WanderRandomly()
    {
        IVector2 step = this.entity.position;
        step.ApplyRandomDirection(true);
        step = PathingUtility.GetNextStep(this.entity, step, PathingMode.Short, false);
        if (CommonAbilitySet.Get(CommonAbilityId.BasicMove).CanUse(this.entity, step, -1, false))
        {
            this.m_selectedActiveAbility = CommonAbilitySet.Get(CommonAbilityId.BasicMove);
            this.m_selectedTargetPosition = step;
            this.m_selectedParameter = -1;
            return true;
        }
        return false;
    }

    /// <summary>
    /// Counts leaderless enemy-faction wanderers within 16 steps, leaving out the player's capture
    /// target. With n of them it moves away from the nearest one 1 time in n and otherwise keeps
    /// the current selection while still returning true. For example, 3 nearby gives a move about
    /// one turn in three. With none nearby it wanders at random.
    /// </summary>
    protected bool WanderSpreadOut()
    {
        if (Demon.activeLevel == null)
        {
            Debug.LogWarning("How is wandering occuring without an active level anyway?");
            return this.WanderRandomly();
        }
        LinkedList<Character> characters = Demon.activeLevel.characters;
        Character nearestWanderer = null;
        int nearestDistance = 17;
        int nearbyCount = 0;
        foreach (Character other in characters)
        {
            if (other == this.entity || other.faction != Faction.Enemy)
            {
                continue;
            }
            if (other.aiController != null && other.aiController.leader == null && Demon.player.captureTargetEntity != other)
            {
                int walkDistanceTo = GridUtility.GetWalkDistanceTo(this.entity.position, other.position);
                if (walkDistanceTo < 17)
                {
                    nearbyCount++;
                }
                if (walkDistanceTo < nearestDistance)
                {
                    nearestDistance = walkDistanceTo;
                    nearestWanderer = other;
                }
            }
        }
        if (nearestWanderer != null)
        {
            if (UnityEngine.Random.Range(0, nearbyCount) == 0)
            {
                return MoveAwayFromTarget(nearestWanderer, PathingMode.Travel);
            }
            return true;
        }
        return this.WanderRandomly();
    }
}
