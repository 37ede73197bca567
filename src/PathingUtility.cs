/*
 * Finds grid paths for entities with an A* search and picks the next cell to step into.
 * CreateCollisionMap must run for the current level first: it snapshots solid cells and sizes the
 * extra cost map and open list that every later search reuses. GetPath clears the shared open and
 * closed lists and, in some modes, builds a cost map from allies' fire zones and enemies' fire
 * lines. It then expands nodes from a binary heap ordered by PathNode.totalCost, under the rules
 * of the chosen PathingMode. GetNextStep and GetPathDistanceTo read the resulting path, and
 * GetNextStepQuickAndDirty is a local fallback that looks only at neighbouring cells. All state is
 * static, so each search overwrites the lists of the previous one.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

public class PathingUtility
{
    /// <summary>
    /// One step's cost, equal to the 1000 that PathNode adds per parent link; the penalties and
    /// bonuses below use the same units.
    /// </summary>
    public const int k_baseNodeCost               = 1000;
    /// <summary>
    /// Small extra cost for a step that moves away from the destination on exactly one axis.
    /// </summary>
    public const int k_monoAxisDistanceIncreasePenalty = 10;
    /// <summary>
    /// Cost added for passing through a swappable character, about a third of a step.
    /// </summary>
    public const int k_swapPenalty                 = 333;
    public const int k_fireLineBonus               = 250;
    public const int k_fireZonePenalty             = 200;
    /// <summary>
    /// How many cells beyond the start's walk distance to the destination a Short or DirectShort
    /// search may drift before it gives up.
    /// </summary>
    public const int k_shortModeExtraDistanceAllowed = 3;
    public const int k_mediumModeExtraDistanceAllowed = 4;
    /// <summary>
    /// The Short budget is 2000 plus 1250 per cell of walk distance: 4 cells allow 7000, roughly
    /// seven plain steps.
    /// </summary>
    public const int k_shortModeMaxCostBase       = 2000;
    public const int k_shortModeMaxCostMultiplier  = 1250;

    /// <summary>
    /// The closed list is a linked list, scanned linearly by ClosedListContainsPosition.
    /// </summary>
    protected static void AddToClosedList(PathNode newNode)
    {
        m_closedList.AddLast (newNode);
    }

    protected static void AddToOpenList(PathNode newNode)
    {
        // The new node is appended at the bottom of the heap and pushed up to restore min-heap
        // order.
        m_openList.Add (newNode);
        PushUpOpenListIndex(m_openList.Count -1);
    }

    /// <summary>
    /// Linear scan by coordinates, so each check costs time in proportion to the size of the closed
    /// list.
    /// </summary>
    protected static bool ClosedListContainsPosition(IVector2 position)
    {
        foreach (PathNode node in m_closedList)
        {
            if (node.position.x == position.x && node.position.y == position.y)
            {
                return true;
            }
        }

        return false;
    }

    public static void CreateCollisionMap(Level level)
    {
        // The collision map and the extra cost map both use the level size and the index x + y *
        // width.
        m_collisionMapSize = level.size;
        m_collisionMap = new bool[m_collisionMapSize.x * m_collisionMapSize.y];
        m_extraCostMapSize = level.size;
        m_extraCostMap = new int[m_extraCostMapSize.x * m_extraCostMapSize.y];
        // The open list's capacity is set to the cell count, so it does not need to regrow during
        // a search on this level.
        m_openList = new List<PathNode>(m_collisionMapSize.x * m_collisionMapSize.y);

        for (int yIndex = 0; yIndex < m_collisionMapSize.y; yIndex++)
        {
            for (int xIndex = 0; xIndex < m_collisionMapSize.x; xIndex++)
            {
                // Only terrain solidity is stored here; characters are checked through
                // Cell.collision at search time.
                m_collisionMap[xIndex + (yIndex * m_collisionMapSize.x)] = level.GetCell(new IVector2(xIndex, yIndex)).solid;
            }
        }
    }

    /// <summary>
    /// Returns the heap index of the node at this position, or -1 if there is none; the scan is
    /// linear because the heap is not indexed by position.
    /// </summary>
    protected static int FindPositionInOpenList(IVector2 position)
    {
        for (int index = 0; index < m_openList.Count; index++)
        {
            if (m_openList[index].position.x == position.x && m_openList[index].position.y == position.y)
            {
                return index;
            }
        }

        return -1;
    }

    /// <summary>
    /// Walks parent links back from the end node, adding each position at the front so the list
    /// runs from start to end.
    /// </summary>
    protected static LinkedList<IVector2> GeneratePathUsing(PathNode endNode)
    {
        PathNode node = endNode;
        LinkedList<IVector2> path = new LinkedList<IVector2>();

        // The root has no parent, so the start cell is left out and the first element is the first
        // step; when the end node is the root, the path is empty.
        while (node.parent != null)
        {
            path.AddFirst (node.position);
            node = node.parent;
        }

        return path;
    }

    public static IVector2 GetNextStep(Entity entity, IVector2 destination, PathingMode mode, bool allowUpgrade)
    {
        //Do a quick test if we just need to walk one step in our destination
        if (GridUtility.GetWalkDistanceTo(entity.position, destination) == 1)
        {
            // A walk distance of 1 means the destination is adjacent, so the full search is
            // skipped and only that cell is tested.
            Cell destinationCell = Demon.activeLevel.GetCell(destination);

            //If the destination is free, take the step
            if (destinationCell.collision == false)
                return destination;
            //If there's a character there, and we can swap places, then return the destination as valid step
            else if (destinationCell.character != null && 
                     MoveEffect.CanEntitySwapWith(entity, destinationCell.character) &&
                     Demon.activeLevel.CanEntitiesSwapPositions(entity, destinationCell.character))
            {
                return destination;
            }
            //Otherwise, no valid path, invalid step
            else
            {
                // Returning the entity's own position means no move.
                return entity.position;
            }
        }
        //Otherwise, the destination is not adjacent, continue with normal pathfinding
        else
        {
            //Grad the next step in the path, as long as there was a path found
            LinkedList<IVector2> path = GetPath(entity, entity.position, destination, mode, allowUpgrade);
            // (-1, -1) stays when the path is empty, which sends control to the quick fallback.
            IVector2 nextStep = new IVector2(-1, -1);

            if (path.Count > 0)
                nextStep = path.First.Value;
            
            //If no path was found, fall back to a direct step
            if (nextStep.x == -1 || nextStep.y == -1)
                return GetNextStepQuickAndDirty(entity, destination);
            else
            {
                // The search works on a snapshot of solid terrain, so the live cell is checked
                // again for a character that now blocks it.
                Cell stepCell = Demon.activeLevel.GetCell(nextStep);
                
                if (stepCell == null)
                    return GetNextStepQuickAndDirty(entity, destination);
                //If the cell is solid (perhaps due to path upgrade)
                else if (stepCell.collision)
                {
                    //Check if there's another character, and if we can swap places with them
                    if (stepCell.character != null && 
                        MoveEffect.CanEntitySwapWith(entity, stepCell.character) &&
                        Demon.activeLevel.CanEntitiesSwapPositions(entity, stepCell.character))
                    {
                        return nextStep;
                    }
                    //Otherwise, fall back to a direct step
                    else
                    {
                        return GetNextStepQuickAndDirty(entity, destination);
                    }
                }
                //If the cell is fine, then we can walk there
                else
                    return nextStep;
            }
        }
    }
    
    /// <summary>
    /// Picks an open neighbouring cell. It tries the cell straight toward the destination first,
    /// then cells sharing an axis offset with that direction, then the rest. An occupied cell still
    /// counts if the entity can swap with its character.
    /// </summary>
    public static IVector2 GetNextStepQuickAndDirty(Entity entity, IVector2 destination)
    {
        IVector2 direction = new IVector2(0, 0);
        direction.ApplyDirection(GridUtility.GetDirectionTo(entity.position, destination));

        //Create a list of the cells to check
        LinkedList<IVector2> cellsToCheck = new LinkedList<IVector2>();

        // Offsets run from the direction minus 1 to the direction plus 1, clamped to -1..1. For
        // direction (1, 0), x runs 0..1 and y runs -1..1, which gives the five cells not behind
        // the entity.
        int minX = direction.x - 1;

        if (minX < -1)
            minX = -1;

        int maxX = direction.x + 1;

        if (maxX > 1)
            maxX = 1;

        int minY = direction.y - 1;

        if (minY < -1)
            minY = -1;
        
        int maxY = direction.y + 1;
        
        if (maxY > 1)
            maxY = 1;

        //Add gathered cells, making sure to add in priority order (sides go first)
        for (int xIndex = minX; xIndex <= maxX; xIndex++)
        {
            for (int yIndex = minY; yIndex <= maxY; yIndex++)
            {
                if (xIndex == 0 && yIndex == 0)
                {
                    continue;
                }

                IVector2 point = new IVector2(xIndex + entity.position.x, yIndex + entity.position.y);

                // Cells sharing the direction's x or y offset go to the front and the rest to the
                // back; AddFirst reverses the order of the front group.
                if (xIndex == direction.x ||
                    yIndex == direction.y)
                {
                    cellsToCheck.AddFirst(point);
                }
                else
                {
                    cellsToCheck.AddLast(point);
                }
            }
        }

        //Check the cell straight ahead first
        IVector2 front = direction;
        // The straight-ahead cell is added last with AddFirst, so it is tried first, even though
        // it may already be in the list.
        front.x = direction.x + entity.position.x;
        front.y = direction.y + entity.position.y;        
        cellsToCheck.AddFirst(front);
        
        //Iterate through the list of points to see which are open
        foreach (IVector2 point in cellsToCheck)
        {
            Cell cell = Demon.activeLevel.GetCell(point);

            // Uses live collision, so a character blocks the cell unless a swap is allowed.
            if (cell.collision)
            {
                //Test for swap
                if (cell.character != null && 
                    MoveEffect.CanEntitySwapWith(entity, cell.character) &&
                    Demon.activeLevel.CanEntitiesSwapPositions(entity, cell.character))
                {
                    return point;
                }
            }
            else
            {
                return point;
            }
        }

        //If no points are free, stay in place
        return entity.position;
    }

    /// <summary>
    /// Returns the number of steps in the found path. No path gives int.MaxValue, so an unreachable
    /// destination ranks worse than any real distance.
    /// </summary>
    public static int GetPathDistanceTo(Entity entity, IVector2 start, IVector2 destination, PathingMode mode, bool allowUpgrade = false)
    {
        LinkedList<IVector2> path = GetPath(entity, start, destination, mode, allowUpgrade);

        if (path.Count > 0)
        {
            return path.Count;
        }
        else
        {
            return int.MaxValue;
        }
    }

    public static LinkedList<IVector2> GetPath(Entity entity, IVector2 start, IVector2 destination, PathingMode mode, bool allowUpgrade = false)
    {
        //Clear lists
        m_openList.Clear();
        m_closedList.Clear();

        int maxCost = 0;

        //Calculate max cost for the pathfinding mode
        if (mode == PathingMode.Short ||
            mode == PathingMode.DirectShort)
        {
            // For the player's faction, a Short or DirectShort search from a cell the player can
            // see to one they cannot see ends at once with no path.
            if (entity.faction == Faction.Player && Demon.player.sightTracker.CanSee(start) && !Demon.player.sightTracker.CanSee(destination))
            {
                return new LinkedList<IVector2>();
            }

            // maxCost is set only in Short and DirectShort mode and stays 0 otherwise.
            maxCost = k_shortModeMaxCostBase + (k_shortModeMaxCostMultiplier * GridUtility.GetWalkDistanceTo(start, destination));
        }

        // Short and Medium reset the extra cost map to zero on every call, so costs from an
        // earlier search do not carry over.
        if (mode == PathingMode.Short ||
            mode == PathingMode.Medium)
        {
            //Clear the extra cost map
            for (int yIndex = 0; yIndex < m_extraCostMapSize.y; yIndex++)
            {
                for (int xIndex = 0; xIndex < m_extraCostMapSize.x; xIndex++)
                {
                    m_extraCostMap[xIndex + (yIndex * m_extraCostMapSize.x)] = 0;
                }
            }

            //Update extra cost map
            foreach (Character char1 in entity.sightTracker.GetAllVisibleCharacters())
            {
                // Fire zone penalties come from visible characters friendly to this entity,
                // excluding the entity itself, so paths avoid cells that allies fire into.
                if (entity.GetReaction(char1) == Reaction.Friendly && 
                    !ReferenceEquals(entity, char1) && 
                    char1.sightTracker != null)
                {
                    //Add penalty for being in another character's fire zone
                    foreach (IVector2 fireZonePoint in char1.sightTracker.GetFireZone())
                    {
                        // Points outside the map are skipped to keep the index in range.
                        if (fireZonePoint.x < 0 || fireZonePoint.x >= m_extraCostMapSize.x ||
                            fireZonePoint.y < 0 || fireZonePoint.y >= m_extraCostMapSize.y)
                        {
                            continue;
                        }

                        // Penalties stack: a cell inside two allies' fire zones costs 400 more.
                        m_extraCostMap[fireZonePoint.x + (fireZonePoint.y * m_extraCostMapSize.x)] += k_fireZonePenalty;
                    }

                    //Add bonus for being in an enemy's fire line if this character is out of healht
                    if (char1.damageable != null && char1.damageable.basePercentHealth <= 50)
                    {
                        // When that ally is at 50% base health or less, each cell on a visible
                        // hostile's fire line to it gets 250 off, which draws the path into that
                        // line.
                        foreach (Character char2 in entity.sightTracker.GetAllVisibleCharacters())
                        {
                            if (entity.GetReaction(char2) == Reaction.Hostile && 
                                char2.sightTracker != null)
                            {
                                //Add a bonus for being near this character's fire line
                                foreach (IVector2 fireLinePoint in char2.sightTracker.GetFireLineTo(char1))
                                {
                                    if (fireLinePoint.x < 0 || fireLinePoint.x >= m_extraCostMapSize.x ||
                                        fireLinePoint.y < 0 || fireLinePoint.y >= m_extraCostMapSize.y)
                                    {
                                        continue;
                                    }

                                    m_extraCostMap[fireLinePoint.x + (fireLinePoint.y * m_extraCostMapSize.x)] -= k_fireLineBonus;
                                }
                            }
                        }
                    }
                }
            }
        }

        //Setup
        PathNode root = new PathNode (start, null, destination);
        // The start's walk distance is the reference for the Short and Medium drift limits.
        int pathDistance = GridUtility.GetWalkDistanceTo(start, destination);
        Cell testCell = null;
        PathNode testNode = null;
        IVector2 testPosition = new IVector2(-1, -1);
        int openIndex = -1;

        //Begin loop
        for (PathNode analyzedPoint = root; analyzedPoint != null; analyzedPoint = PopLowestCostFromOpenList())
        {
            //Check to see if we're keeping a short distance
            if (mode == PathingMode.Short ||
                mode == PathingMode.DirectShort)
            {
                // The search ends when an expanded node is more than 3 cells farther from the
                // destination than the start was: with a start 5 away, a node 9 away stops it.
                // With allowUpgrade the whole search restarts in Travel mode; without it the
                // result is no path.
                if (analyzedPoint.distance > pathDistance + k_shortModeExtraDistanceAllowed)
                {
                    if (allowUpgrade)
                        return GetPath(entity, start, destination, PathingMode.Travel, allowUpgrade);
                    else
                        return new LinkedList<IVector2>();
                }
            }

            //Check to see if we're keeping a medium distance
            if (mode == PathingMode.Medium)
            {
                // Same limit for Medium, with 4 extra cells allowed.
                if (analyzedPoint.distance > pathDistance + k_mediumModeExtraDistanceAllowed)
                {
                    if (allowUpgrade)
                        return GetPath(entity, start, destination, PathingMode.Travel, allowUpgrade);
                    else
                        return new LinkedList<IVector2>();
                }
            }

            //Flag ourselves as checked
            AddToClosedList(analyzedPoint);

            //We found the target position, directly return
            if (analyzedPoint.position.x == destination.x &&
                analyzedPoint.position.y == destination.y)
            {
                // The goal is tested when a node is popped, not when it is generated, so it is
                // returned only once it has the lowest total cost in the heap.
                return GeneratePathUsing(analyzedPoint);
            }

            //Check neighbors
            for (int xIndex = -1; xIndex <= 1; xIndex++)
            {
                for (int yIndex = -1; yIndex <= 1; yIndex++)
                {
                    //Check if we're testing the current tile
                    if (yIndex == 0 && xIndex == 0)
                        continue;

                    //Set testPosition
                    testPosition.x = analyzedPoint.position.x + yIndex;
                    // yIndex offsets x and xIndex offsets y; since both run from -1 to 1, all
                    // eight neighbours are still visited.
                    testPosition.y = analyzedPoint.position.y + xIndex;

                    //Check if within bounds
                    if (testPosition.x < 0 || testPosition.x >= m_collisionMapSize.x || 
                        testPosition.y < 0 || testPosition.y >= m_collisionMapSize.y)
                    {
                        continue;
                    }

                    //Check if already closed
                    if (ClosedListContainsPosition(testPosition))
                    {
                        // A closed position is never reopened, even if a cheaper route to it turns
                        // up later.
                        continue;
                    }

                    bool isSwap = false;
                    bool isBadSwap = false;

                    //Check if we should ignore collision
                    switch (mode)
                    {
                    // Travel ignores characters and refuses only solid terrain, except that the
                    // destination itself may be solid.
                    case PathingMode.Travel:
                        if (m_collisionMap[testPosition.x + (testPosition.y * m_collisionMapSize.x)])
                        {
                            if (testPosition.x != destination.x ||
                                testPosition.y != destination.y)
                            {
                                continue;
                            }
                        }
                        break;

                    case PathingMode.Short:
                    case PathingMode.Medium:
                    case PathingMode.DirectShort:
                        //Prevent shorted mode from being lead across unknown territory if starting from within player's field
                        if (mode == PathingMode.Short && 
                            entity.faction == Faction.Player && 
                            Demon.player.sightTracker.CanSee(start) && 
                            !Demon.player.sightTracker.CanSee(testPosition))
                        {
                            continue;
                        }

                        // Solid terrain blocks every cell except the destination, as in Travel.
                        if (m_collisionMap[testPosition.x + (testPosition.y * m_collisionMapSize.x)])
                        {
                            if (testPosition.x != destination.x ||
                                testPosition.y != destination.y)
                            {
                                continue;
                            }
                        }

                        testCell = Demon.activeLevel.GetCell(testPosition);

                        // Live collision catches characters. Only Short may pass through an
                        // occupied cell, and only when a swap is allowed; Medium and DirectShort
                        // treat any occupied cell other than the destination as blocked.
                        if (testCell != null && testCell.collision && 
                            (testPosition.x != destination.x || testPosition.y != destination.y))
                        {
                            //Check if the occupant can be swapped with
                            if (mode == PathingMode.Short &&
                                testCell.character != null && 
                                MoveEffect.CanEntitySwapWith(entity, testCell.character) &&
                                Demon.activeLevel.CanEntitiesSwapPositions(entity, testCell.character))
                            {
                                isSwap = true;

                                // A swap with a character below 40% health, or under a disabling
                                // enchantment, is marked bad.
                                if ((testCell.character.damageable != null && testCell.character.damageable.percentHealth < 40) ||
                                    (testCell.character.enchantable != null && testCell.character.enchantable.AnyDisablingEnchantment()))
                                {
                                    isBadSwap = true;
                                }
                            }
                            else
                            {
                                continue;
                            }
                        }
                        break;
                    
                    // PlayerTravel handles terrain like Travel but also refuses cells that are out
                    // of sight.
                    case PathingMode.PlayerTravel:
                        //Only allow visible tiles
                        if (m_collisionMap[testPosition.x + (testPosition.y * m_collisionMapSize.x)])
                        {
                            if (testPosition.x != destination.x ||
                                testPosition.y != destination.y)
                            {
                                continue;
                            }
                        }

                        testCell = Demon.activeLevel.GetCell(testPosition);

                        if (testCell.visibilityLevel == VisibilityLevel.OutOfSight)
                            continue;
                        break;
                    }

                    // A new node is created for each neighbour; it costs its parent's cost plus
                    // 1000 before the penalties below.
                    testNode = new PathNode(new IVector2(testPosition.x, testPosition.y), analyzedPoint, destination);
                    
                    //Check if this node is a monoaxis movement (i.e. moving backwards)
                    if ((testNode.xDistance > analyzedPoint.xDistance) ^ (testNode.yDistance > analyzedPoint.yDistance))
                    {
                        // The XOR adds this penalty when exactly one axis distance grows, not when
                        // both grow and not when neither does.
                        testNode.costFromStartToHere += k_monoAxisDistanceIncreasePenalty;
                    }

                    if (mode == PathingMode.Short ||
                        mode == PathingMode.Medium)
                    {
                        //Check if this node is a swap
                        if (isSwap && !isBadSwap)
                        {
                            // Swap and extra-map costs apply only in Short and Medium mode.
                            testNode.costFromStartToHere += k_swapPenalty;
                        }

                        //Add computed cost bonus/penalty from allies (fire lines, fire blockades)
                        testNode.costFromStartToHere += m_extraCostMap[testNode.position.x + (testNode.position.y * m_extraCostMapSize.x)];

                        // Fire line bonuses can drive the cost down, so it is floored at 1.
                        if (testNode.costFromStartToHere < 1)
                            testNode.costFromStartToHere = 1;

                        //Check if move is too expensive
                        if (mode == PathingMode.Short &&
                            testNode.costFromStartToHere > maxCost)
                        {
                            // Short drops any neighbour whose accumulated cost exceeds maxCost.
                            continue;
                        }
                    }

                    //Find in openList
                    openIndex = FindPositionInOpenList(testPosition);

                    // A new position is pushed onto the heap; a known one is replaced only when it
                    // is reached more cheaply.
                    if (openIndex < 0)
                    {
                        AddToOpenList(testNode);
                    }
                    //Check if this path is lower cost
                    else if (testNode.costFromStartToHere < m_openList[openIndex].costFromStartToHere)
                    {
                        // The replacement has a lower cost to reach and the same estimate, so it
                        // can only move up, and PushUpOpenListIndex restores order.
                        m_openList[openIndex] = testNode;
                        PushUpOpenListIndex(openIndex);
                    }
                }
            }
        }

        //If no paths are found, return empty list
        return new LinkedList<IVector2>();
    }

    /// <summary>
    /// Removes and returns the node with the lowest totalCost, or null when the heap is empty,
    /// which ends GetPath's loop.
    /// </summary>
    protected static PathNode PopLowestCostFromOpenList()
    {
        if(m_openList.Count <= 0)
        {
            return null;
        }

        // The root swaps with the last element, that last slot is removed, and the element moved
        // to the root sinks down.
        PathNode head = m_openList[m_openList.Count - 1];
        m_openList[m_openList.Count - 1] = m_openList[0];
        m_openList[0] = head;

        PathNode lowestCostNode = m_openList[m_openList.Count - 1];
        m_openList.RemoveAt(m_openList.Count - 1);
        
        if(m_openList.Count <= 0)
        {
            return lowestCostNode;
        }
      
        //====== PUSH DOWN ===========

        int currentIndex = 0;
        int currentValue = 0, leftValue = 0, rightValue = 0;
        int leftIndex = 0, rightIndex = 0;

        bool keepCycling = true;
        while (keepCycling)
        {
            keepCycling = false;

            leftIndex  = currentIndex * 2 + 1;
            rightIndex = currentIndex * 2 + 2;
            
            currentValue = m_openList[currentIndex].totalCost;

            if (leftIndex < m_openList.Count)
            {
                leftValue = m_openList[leftIndex].totalCost;
            }
            else
            {
                leftValue = int.MaxValue;
            }

            if (rightIndex < m_openList.Count)
            {
                rightValue = m_openList[rightIndex].totalCost;
            }
            else
            {
                rightValue = int.MaxValue;
            }

            // Picks the smaller child, testing the right child on ties. With no children both
            // values are int.MaxValue, currentValue cannot exceed that, and the loop stops.
            if (leftValue < rightValue)
            {
                if (currentValue > leftValue)
                {
                    head = m_openList[leftIndex];
                    m_openList[leftIndex] = m_openList[currentIndex];
                    m_openList[currentIndex] = head;
                    currentIndex = leftIndex;
                    keepCycling = true;
                }
            }
            else if (currentValue > rightValue)
            {
                head = m_openList[rightIndex];
                m_openList[rightIndex] = m_openList[currentIndex];
                m_openList[currentIndex] = head;
                currentIndex = rightIndex;
                keepCycling = true;
            }
        }

        return lowestCostNode;
    }

    /// <summary>
    /// Moves a node toward the root while its totalCost is at most its parent's, so equal costs
    /// also rise.
    /// </summary>
    protected static void PushUpOpenListIndex(int index)
    {
        int currentIndex = index;
        // The parent of index i is (i - 1) / 2: index 5 has parent 2, and index 2 has parent 0.
        int pushUpTestIndex = (currentIndex - 1) / 2;
        PathNode swap = null;

        //Check if the new node is greater cost than the one contained in its parent index
        //If not, it gets swapped up
        while (currentIndex > 0)
        {
            if (m_openList[currentIndex].totalCost <= m_openList[pushUpTestIndex].totalCost)
            {
                swap = m_openList[pushUpTestIndex];
                m_openList[pushUpTestIndex] = m_openList[currentIndex];
                m_openList[currentIndex] = swap;
                
                currentIndex = pushUpTestIndex;
                pushUpTestIndex = (currentIndex - 1) / 2;
            }
            else
            {
                break;
            }
        }
    }

    /// <summary>
    /// Empty until CreateCollisionMap runs; with size 0 every neighbour is out of bounds, so
    /// GetPath never expands past the start.
    /// </summary>
    protected static bool[] m_collisionMap = new bool[0];
    protected static IVector2 m_collisionMapSize = new IVector2(0, 0);
    protected static int[] m_extraCostMap = new int[0];
    protected static IVector2 m_extraCostMapSize = new IVector2(0, 0);
    
    /// <summary>
    /// The open list is a binary min-heap on totalCost, stored in array order.
    /// </summary>
    protected static List<PathNode> m_openList = new List<PathNode>(0);
    /// <summary>
    /// Both lists are shared by all calls and cleared at the start of GetPath.
    /// </summary>
    protected static LinkedList<PathNode> m_closedList = new LinkedList<PathNode>();
}
