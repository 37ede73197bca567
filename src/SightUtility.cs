using System.Collections.Generic;

public class SightUtility
{
    public const int k_sightRange = 8;

    /// <summary>
    /// Sight is limited to k_sightRange cells as measured by GetSightDistanceTo, and is blocked
    /// only by solid terrain, not by characters.
    /// </summary>
    public static bool CanSee(Entity observer, IVector2 originPosition, IVector2 targetPosition)
    {
        return CanSeeWithLine(observer, originPosition, targetPosition).Count > 0;
    }

    public static LinkedList<IVector2> CanSeeWithLine(Entity observer, IVector2 originPosition, IVector2 targetPosition)
    {
        //If an entity's position is out of bounds (may happen when to dummy entities with no position during combat projections), return an empty list
        if (!Demon.activeLevel.IsInBounds(originPosition) || !Demon.activeLevel.IsInBounds(targetPosition))
        {
            return new LinkedList<IVector2>();
        }

        int distance = GridUtility.GetSightDistanceTo(originPosition, targetPosition);

        if (distance <= k_sightRange)
        {
            LinkedList<IVector2> line = null;
            bool lineClear = true;

            // Each bias value gives a different rasterised line between the same cells. If any one
            // of them is clear, there is sight.
            for (int index = 0; index < k_biasValues.GetLength(0); index++)
            {
                line = GridUtility.GetLineTo(originPosition, targetPosition, k_biasValues[index]);
                // The end cells are removed, so a solid observer or target cell does not block its
                // own line. A line to the origin's own cell has one cell only.
                line.RemoveFirst();
                if (line.Count > 0)
                    line.RemoveLast();
                lineClear = true;

                //Analyze for terrain blocking line
                foreach (IVector2 point in line)
                {
                    if (Demon.activeLevel.GetCell(point).solid)
                    {
                        lineClear = false;
                        break;
                    }
                }

                //If line is clear, return it (never empty)
                if (lineClear)
                {
                    // Adjacent cells leave an empty line after the ends are removed. The origin is
                    // added so a clear result is never empty, because CanSee tests Count > 0.
                    if (line.Count <= 0)
                        line.AddFirst(originPosition);
                    return line;
                }
            }
            
            return new LinkedList<IVector2>();
        }
        else
        {
            return new LinkedList<IVector2>();
        }
    }

    /// <summary>
    /// Returns the first clear line, extended to range. If none is clear it returns the blocked
    /// line for bias 0, so callers always get a non-empty line.
    /// </summary>
    public static LinkedList<IVector2> GetLineOfFire(IVector2 originPosition, IVector2 targetPosition, int range)
    {
        //Loop through bias options, return pathway if one is found
        LinkedList<IVector2> line;

        LinkedList<IVector2> firstLine = new LinkedList<IVector2>();
        bool pathClear = true;

        if (!Demon.activeLevel.IsInBounds(originPosition) || !Demon.activeLevel.IsInBounds(targetPosition))
        {
            firstLine.AddFirst(originPosition);
            
            return firstLine;
        }

        for (int biasIndex = 0; biasIndex < k_biasValues.GetLength(0); biasIndex++)
        {
            line = GridUtility.GetLineThrough(originPosition.x, originPosition.y, targetPosition.x, targetPosition.y, range, k_biasValues[biasIndex]);
            pathClear = true;

            bool hitIgnoreCell = true;
            foreach (IVector2 addPoint in line)
            {
                if (hitIgnoreCell) //We always ignore the first cell
                {
                    hitIgnoreCell = false;
                    continue;
                }

                //If this point is the target position, assume clear up to this point
                if (addPoint.x == targetPosition.x && addPoint.y == targetPosition.y)
                {
                    break;
                }

                //If this point is obstructed by terrain, the line is blocked
                if (Demon.activeLevel.GetCell(addPoint).collision)
                {
                    pathClear = false;

                    // Only the bias-0 blocked line is kept. Later blocked lines are dropped.
                    if (biasIndex == 0)
                    {
                        firstLine = line;
                    }

                    break;
                }
            }

            //If path can be cleared, return this line
            if (pathClear)
            {
                return line;
            }
        }
        
        //If subsequent lines are obstructed, return the first invalid pathway
        return firstLine;
    }

    /// <summary>
    /// Same test as GetLineOfFire, but it returns only whether some bias gives a clear line.
    /// </summary>
    public static bool HasClearLineOfFire(IVector2 originPosition, IVector2 targetPosition, int range)
    {
        //Loop through bias options, return pathway if one is found
        LinkedList<IVector2> line;
        bool pathClear = true;

        if (!Demon.activeLevel.IsInBounds(originPosition) || !Demon.activeLevel.IsInBounds(targetPosition))
        {
            return false;
        }

        for (int biasIndex = 0; biasIndex < k_biasValues.GetLength(0); biasIndex++)
        {
            line = GridUtility.GetLineThrough(originPosition.x, originPosition.y, targetPosition.x, targetPosition.y, range, k_biasValues[biasIndex]);
            pathClear = true;
            
            bool hitIgnoreCell = true;
            foreach (IVector2 addPoint in line)
            {
                if (hitIgnoreCell) //We always ignore the first cell
                {
                    hitIgnoreCell = false;
                    continue;
                }

                //If this point is the target position, assume clear up to this point
                if (addPoint.x == targetPosition.x && addPoint.y == targetPosition.y)
                {
                    break;
                }

                //If this point is obstructed by terrain, the line is blocked
                if (Demon.activeLevel.GetCell(addPoint).collision)
                {
                    pathClear = false;
                    break;
                }
            }
            
            //If path can be cleared, return true
            if (pathClear)
            {
                return true;
            }
        }
        
        //If subsequent lines are obstructed, return false
        return false;
    }

    protected static readonly int[] k_biasValues = new int[2] {0, 87};
}
