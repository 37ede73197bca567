/*
 * Static integer-grid helpers for a grid where positive y is North and positive x is East. They
 * compute angles, step lines across cells, classify and relate the eight compass directions,
 * measure distance, list rings of cells, and rank directions away from a set of points. Line
 * stepping uses per-axis progress counters in hundredths of a cell. GetLineThrough stops by range
 * using GetSightDistanceTo. GetDirectionsAwayFromPoints combines GetWalkDistanceTo, GetDirectionTo
 * and GetAdjacentDirections. No state is shared between calls, and only RandomCardinalDirection
 * depends on anything beyond its arguments, through Unity's random generator.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public static class GridUtility {
	/// <summary>
	/// Both points are turned into offsets from the centre and scaled to unit length, so only their
	/// directions count, not how far they are.
	/// </summary>
	public static Int32 AngleBetweenPoints(Int32 centerX, Int32 centerY, Int32 firstX, Int32 firstY, Int32 secondX, Int32 secondY) {
		Vector2 vector = new Vector2((Single)firstX, (Single)firstY);
		Vector2 vector2 = new Vector2((Single)secondX, (Single)secondY);
		vector.x -= (Single)centerX;
		vector.y -= (Single)centerY;
		vector2.x -= (Single)centerX;
		vector2.y -= (Single)centerY;
		vector.Normalize();
		vector2.Normalize();
		// f is the chord between the two unit vectors and runs from 0 to 2. A chord of length c on
		// a unit circle spans an angle of 2*asin(c/2) radians.
		Single f = Mathf.Sqrt(Mathf.Pow(vector2.x - vector.x, 2f) + Mathf.Pow(vector2.y - vector.y, 2f));
		// 57.29578 is degrees per radian, and the cast truncates, so results fall in 0 to 180.
		// Example: centre (0,0) with points (1,0) and (0,1) gives f = 1.414, asin(0.707) = pi/4,
		// doubled to pi/2, which returns 90.
		return (Int32)(57.29578f * (2f * Mathf.Asin(f / 2f)));
	}
	/// <summary>
	/// Steps from start toward dest and keeps going past dest along the same slope until the sight
	/// distance from start exceeds range. Every cell entered is recorded, starting with start
	/// itself. bias is the head start, in hundredths of a cell, given to each axis's progress
	/// counter.
	/// </summary>
	public static LinkedList<IVector2> GetLineThrough(Int32 startX, Int32 startY, Int32 destX, Int32 destY, Int32 range, Int32 bias = 50) {
		LinkedList<IVector2> line = new LinkedList<IVector2>();
		// With no direction to follow, the line is just the start cell, whatever the range.
		if (startX == destX && startY == destY) {
			line.AddFirst(new IVector2(startX, startY));
			return line;
		}
		// Each counter is in hundredths of a cell: an axis moves one cell whenever its counter
		// reaches 100. Starting at bias (50 by default) places the minor axis's step partway along
		// the run rather than at its very start.
		Int32 progressX = bias;
		Int32 progressY = bias;
		Int32 deltaX = destX - startX;
		Int32 deltaY = destY - startY;
		Int32 longestAxis = Mathf.Max(Mathf.Abs(deltaX), Mathf.Abs(deltaY));
		Int32 stepX = 0;
		Int32 rateX = 0;
		if (deltaX != 0) {
			stepX = deltaX / Mathf.Abs(deltaX);
			// The longer axis always gets rate 101, and the shorter one gets a share in
			// proportion, plus 1. Example: delta (4,1) gives rateX = 400/4+1 = 101 and rateY =
			// 100/4+1 = 26.
			rateX = Mathf.Abs(deltaX) * 100 / longestAxis + 1;
		}
		Int32 stepY = 0;
		Int32 rateY = 0;
		if (deltaY != 0) {
			stepY = deltaY / Mathf.Abs(deltaY);
			rateY = Mathf.Abs(deltaY) * 100 / longestAxis + 1;
		}
		Int32 currentX = startX;
		Int32 currentY = startY;
		Boolean moved = false;
		line.AddLast(new IVector2(currentX, currentY));
		// An axis whose integer rate comes out at exactly 100 starts from zero instead of from
		// bias. With the +1 above, this happens only when that axis's share of the longest axis is
		// at least 0.99 but below 1.
		if (rateX == 100) {
			progressX = 0;
		}
		if (rateY == 100) {
			progressY = 0;
		}
		IVector2 start = new IVector2(startX, startY);
		// The range test uses the rounded octile distance, not the cell count. Example: start
		// (0,0), dest (1,0), range 2 yields (0,0),(1,0),(2,0). (3,0) is never added because its
		// distance of 3 exceeds 2.
		while (GetSightDistanceTo(start, new IVector2(currentX, currentY)) <= range) {
			// A cell reached on one pass is added only at the top of the next pass, after it has
			// passed the range test, so the list never holds a cell beyond range.
			if (moved) {
				line.AddLast(new IVector2(currentX, currentY));
			}
			moved = false;
			if (progressX >= 100) {
				progressX -= 100;
				currentX += stepX;
				moved = true;
			}
			if (progressY >= 100) {
				progressY -= 100;
				currentY += stepY;
				moved = true;
			}
			// An axis with zero delta keeps rate 0, so with the default bias its counter stays
			// below 100 and it never moves.
			progressX += rateX;
			progressY += rateY;
		}
		return line;
	}
	/// <summary>
	/// Returns the two directions 45 degrees to either side of the given one. Any other value, such
	/// as None, gives an empty list.
	/// </summary>
	public static LinkedList<GridDirection> GetAdjacentDirections(GridDirection direction) {
		LinkedList<GridDirection> directions = new LinkedList<GridDirection>();
		switch (direction) {
		case GridDirection.East:
			directions.AddLast(GridDirection.Northeast);
			directions.AddLast(GridDirection.Southeast);
			break;
		case GridDirection.North:
			directions.AddLast(GridDirection.Northeast);
			directions.AddLast(GridDirection.Northwest);
			break;
		case GridDirection.Northeast:
			directions.AddLast(GridDirection.North);
			directions.AddLast(GridDirection.East);
			break;
		case GridDirection.Northwest:
			directions.AddLast(GridDirection.North);
			directions.AddLast(GridDirection.West);
			break;
		case GridDirection.South:
			directions.AddLast(GridDirection.Southeast);
			directions.AddLast(GridDirection.Southwest);
			break;
		case GridDirection.Southeast:
			directions.AddLast(GridDirection.South);
			directions.AddLast(GridDirection.East);
			break;
		case GridDirection.Southwest:
			directions.AddLast(GridDirection.South);
			directions.AddLast(GridDirection.West);
			break;
		case GridDirection.West:
			directions.AddLast(GridDirection.Northwest);
			directions.AddLast(GridDirection.Southwest);
			break;
		}
		return directions;
	}
	/// <summary>
	/// Splits a direction into its axis parts: a diagonal gives its north or south part first, then
	/// its east or west part. A cardinal direction gives itself, and any other value gives an empty
	/// list.
	/// </summary>
	public static LinkedList<GridDirection> GetComponentDirections(GridDirection direction) {
		LinkedList<GridDirection> directions = new LinkedList<GridDirection>();
		switch (direction) {
		case GridDirection.East:
			directions.AddLast(GridDirection.East);
			break;
		case GridDirection.North:
			directions.AddLast(GridDirection.North);
			break;
		case GridDirection.Northeast:
			directions.AddLast(GridDirection.North);
			directions.AddLast(GridDirection.East);
			break;
		case GridDirection.Northwest:
			directions.AddLast(GridDirection.North);
			directions.AddLast(GridDirection.West);
			break;
		case GridDirection.South:
			directions.AddLast(GridDirection.South);
			break;
		case GridDirection.Southeast:
			directions.AddLast(GridDirection.South);
			directions.AddLast(GridDirection.East);
			break;
		case GridDirection.Southwest:
			directions.AddLast(GridDirection.South);
			directions.AddLast(GridDirection.West);
			break;
		case GridDirection.West:
			directions.AddLast(GridDirection.West);
			break;
		}
		return directions;
	}
	/// <summary>
	/// Returns the two directions at 90 degrees to the given one. Opposite inputs give the same
	/// pair, and any other value gives an empty list.
	/// </summary>
	public static LinkedList<GridDirection> GetPerpendicularDirections(GridDirection direction) {
		LinkedList<GridDirection> directions = new LinkedList<GridDirection>();
		switch (direction) {
		case GridDirection.East:
			directions.AddLast(GridDirection.North);
			directions.AddLast(GridDirection.South);
			break;
		case GridDirection.North:
			directions.AddLast(GridDirection.East);
			directions.AddLast(GridDirection.West);
			break;
		case GridDirection.Northeast:
			directions.AddLast(GridDirection.Northwest);
			directions.AddLast(GridDirection.Southeast);
			break;
		case GridDirection.Northwest:
			directions.AddLast(GridDirection.Northeast);
			directions.AddLast(GridDirection.Southwest);
			break;
		case GridDirection.South:
			directions.AddLast(GridDirection.East);
			directions.AddLast(GridDirection.West);
			break;
		case GridDirection.Southeast:
			directions.AddLast(GridDirection.Northeast);
			directions.AddLast(GridDirection.Southwest);
			break;
		case GridDirection.Southwest:
			directions.AddLast(GridDirection.Northwest);
			directions.AddLast(GridDirection.Southeast);
			break;
		case GridDirection.West:
			directions.AddLast(GridDirection.North);
			directions.AddLast(GridDirection.South);
			break;
		}
		return directions;
	}
	/// <summary>
	/// Same stepping as GetLineThrough, but it ends exactly on dest and has no range. Trace: (0,0)
	/// to (3,1) gives rateX 101 and rateY 34, both starting at 50. The first pass only builds up
	/// progress, the next three move, and the line is (0,0),(1,0),(2,1),(3,1).
	/// </summary>
	public static LinkedList<IVector2> GetLineTo(IVector2 start, IVector2 dest, Int32 bias = 50) {
		LinkedList<IVector2> line = new LinkedList<IVector2>();
		if (start.x == dest.x && start.y == dest.y) {
			line.AddFirst(new IVector2(start.x, start.y));
			return line;
		}
		Int32 progressX = bias;
		Int32 progressY = bias;
		Int32 deltaX = dest.x - start.x;
		Int32 deltaY = dest.y - start.y;
		Int32 longestAxis = Mathf.Max(Mathf.Abs(deltaX), Mathf.Abs(deltaY));
		Int32 stepX = 0;
		Int32 rateX = 0;
		if (deltaX != 0) {
			stepX = deltaX / Mathf.Abs(deltaX);
			rateX = Mathf.Abs(deltaX) * 100 / longestAxis + 1;
		}
		Int32 stepY = 0;
		Int32 rateY = 0;
		if (deltaY != 0) {
			stepY = deltaY / Mathf.Abs(deltaY);
			rateY = Mathf.Abs(deltaY) * 100 / longestAxis + 1;
		}
		Int32 currentX = start.x;
		Int32 currentY = start.y;
		Boolean moved = false;
		line.AddLast(new IVector2(currentX, currentY));
		if (rateX == 100) {
			progressX = 0;
		}
		if (rateY == 100) {
			progressY = 0;
		}
		// An axis that reaches its target coordinate has its rate and step zeroed, so it cannot
		// overshoot while the other axis finishes. This is what lets the loop end.
		while (currentX != dest.x || currentY != dest.y) {
			if (progressX >= 100) {
				progressX -= 100;
				currentX += stepX;
				moved = true;
				if (currentX == dest.x) {
					rateX = 0;
					stepX = 0;
				}
			}
			if (progressY >= 100) {
				progressY -= 100;
				currentY += stepY;
				moved = true;
				if (currentY == dest.y) {
					rateY = 0;
					stepY = 0;
				}
			}
			progressX += rateX;
			progressY += rateY;
			// A pass in which neither counter reached 100 adds nothing, so the list holds no
			// repeated cells.
			if (moved) {
				line.AddLast(new IVector2(currentX, currentY));
			}
			moved = false;
		}
		return line;
	}
	/// <summary>
	/// Picks the axis with the larger absolute offset. A tie, including start equal to dest or an
	/// exact diagonal, returns None.
	/// </summary>
	public static GridDirection GetCardinalDirectionTo(IVector2 start, IVector2 dest) {
		Int32 deltaX = dest.x - start.x;
		Int32 deltaY = dest.y - start.y;
		if (Mathf.Abs(deltaX) > Mathf.Abs(deltaY)) {
			if (deltaX > 0) {
				return GridDirection.East;
			}
			if (deltaX < 0) {
				return GridDirection.West;
			}
		} else if (Mathf.Abs(deltaY) > Mathf.Abs(deltaX)) {
			if (deltaY > 0) {
				return GridDirection.North;
			}
			if (deltaY < 0) {
				return GridDirection.South;
			}
		}
		return GridDirection.None;
	}
	/// <summary>
	/// Uses only the signs of the two offsets, so (0,0) to (5,1) is Northeast, just as (0,0) to
	/// (1,1) is. The same cell gives None.
	/// </summary>
	public static GridDirection GetDirectionTo(IVector2 start, IVector2 dest) {
		Int32 deltaX = dest.x - start.x;
		Int32 deltaY = dest.y - start.y;
		if (deltaX > 0) {
			if (deltaY > 0) {
				return GridDirection.Northeast;
			}
			if (deltaY == 0) {
				return GridDirection.East;
			}
			return GridDirection.Southeast;
		}
		if (deltaX == 0) {
			if (deltaY > 0) {
				return GridDirection.North;
			}
			if (deltaY == 0) {
				return GridDirection.None;
			}
			return GridDirection.South;
		}
		if (deltaY > 0) {
			return GridDirection.Northwest;
		}
		if (deltaY == 0) {
			return GridDirection.West;
		}
		return GridDirection.Southwest;
	}
	/// <summary>
	/// Cardinal directions turn clockwise one quarter: North, East, South, West, then back to
	/// North. Each diagonal maps to the next cardinal clockwise from it. Any other value gives
	/// None.
	/// </summary>
	public static GridDirection GetNextCardinalDirection(GridDirection direction) {
		switch (direction) {
		case GridDirection.Northwest:
			return GridDirection.North;
		case GridDirection.North:
			return GridDirection.East;
		case GridDirection.Northeast:
			return GridDirection.East;
		case GridDirection.West:
			return GridDirection.North;
		case GridDirection.East:
			return GridDirection.South;
		case GridDirection.Southwest:
			return GridDirection.West;
		case GridDirection.South:
			return GridDirection.West;
		case GridDirection.Southeast:
			return GridDirection.South;
		default:
			return GridDirection.None;
		}
	}
	/// <summary>
	/// Octile distance: diagonal steps cost 1.4142 and straight steps cost 1, in fixed point scaled
	/// by 10000. Adding 5200 rounds up fractions of 0.48 or more. Example: offset (3,2) gives
	/// 2*14142 + 1*10000 + 5200 = 43484, which returns 4.
	/// </summary>
	public static Int32 GetSightDistanceTo(IVector2 start, IVector2 destination) {
		Int32 distanceX = Math.Abs(start.x - destination.x);
		Int32 distanceY = Math.Abs(start.y - destination.y);
		if (distanceX >= distanceY) {
			return (distanceY * 14142 + (distanceX - distanceY) * 10000 + 5200) / 10000;
		}
		return (distanceX * 14142 + (distanceY - distanceX) * 10000 + 5200) / 10000;
	}
	/// <summary>
	/// Chebyshev distance: a diagonal move counts as one step, so the larger axis offset is the
	/// answer.
	/// </summary>
	public static Int32 GetWalkDistanceTo(IVector2 start, IVector2 destination) {
		Int32 distanceX = Math.Abs(start.x - destination.x);
		Int32 distanceY = Math.Abs(start.y - destination.y);
		if (distanceX >= distanceY) {
			return distanceX;
		}
		return distanceY;
	}
	/// <summary>
	/// Returns the absolute offset on each axis, with no sign, so the result does not say which way
	/// dest lies.
	/// </summary>
	public static IVector2 GetVectorDistanceTo(IVector2 start, IVector2 destination) {
		Int32 distanceX = Math.Abs(start.x - destination.x);
		Int32 distanceY = Math.Abs(start.y - destination.y);
		return new IVector2(distanceX, distanceY);
	}
	public static GridDirection RandomCardinalDirection() {
		// The upper bound is exclusive for integers, so roll is 1 to 4.
		Int32 roll = UnityEngine.Random.Range(1, 5);
		// Each of the four cardinal directions is equally likely.
		switch (roll) {
		case 1:
			return GridDirection.North;
		case 2:
			return GridDirection.East;
		case 3:
			return GridDirection.West;
		case 4:
			return GridDirection.South;
		}
		return GridDirection.None;
	}
	/// <summary>
	/// Lists every cell on the square rings from Chebyshev radius minDistance to maxDistance around
	/// start. Rings come in order of radius, each row from low y to high y and each row from low x
	/// to high x. Radius 0 gives start itself, radius d &gt; 0 gives 8d cells, and a minDistance
	/// above maxDistance gives an empty list.
	/// </summary>
	public static LinkedList<IVector2> GetPositionsAroundPoint(IVector2 start, Int32 minDistance, Int32 maxDistance) {
		LinkedList<IVector2> positions = new LinkedList<IVector2>();
		IVector2 position = new IVector2(start.x, start.y);
		for (Int32 distance = minDistance; distance <= maxDistance; distance++) {
			for (Int32 offsetY = -distance; offsetY <= distance; offsetY++) {
				for (Int32 offsetX = -distance; offsetX <= distance; offsetX++) {
					// Cells strictly inside the current ring were already listed by smaller radii,
					// or lie below minDistance.
					if (Mathf.Abs(offsetX) < distance && Mathf.Abs(offsetY) < distance) {
						continue;
					}
					position.x = start.x + offsetX;
					position.y = start.y + offsetY;
					positions.AddLast(position);
				}
			}
		}
		return positions;
	}
	/// <summary>
	/// Ranks the direction slots 1 to 9 from least to most weighted. Each point adds weight toward
	/// the direction of that point and half as much to the two directions beside it. Slots with no
	/// weight come first, so the first entries point away from the points.
	/// </summary>
	public static LinkedList<GridDirection> GetDirectionsAwayFromPoints(IVector2 start, LinkedList<IVector2> points, Int32 targetDistance) {
		Int32[] weights = new Int32[10];
		foreach (IVector2 point in points) {
			Int32 distance = GetWalkDistanceTo(start, point);
			Int32 weight = distance;
			if (distance < targetDistance) {
				// Points closer than targetDistance get a squared penalty. Example: targetDistance
				// 5 and a point at distance 3 gives 3 + 2*2 = 7, so East gets 7 and Northeast and
				// Southeast get 3 each.
				weight += (targetDistance - distance) * (targetDistance - distance);
			}
			GridDirection direction = GetDirectionTo(start, point);
			weights[(Int32)direction] += weight;
			foreach (GridDirection adjacent in GetAdjacentDirections(direction)) {
				// The integer halving drops odd remainders: a weight of 7 adds 3 to each
				// neighbour.
				weights[(Int32)adjacent] += weight / 2;
			}
		}
		LinkedList<GridDirection> directions = new LinkedList<GridDirection>();
		// Each pass takes the smallest weight that is still non-negative, so the list follows
		// ascending weight. In the example above, the six untouched directions come first, then
		// Northeast and Southeast, then East last.
		for (Int32 pass = 0; pass <= 8; pass++) {
			GridDirection bestDirection = GridDirection.None;
			Int32 lowestWeight = -1;
			for (Int32 index = 1; index <= 9; index++) {
				// Because the comparison is strict, a tie keeps the lower slot index.
				if (weights[index] >= 0 && (weights[index] < lowestWeight || lowestWeight == -1)) {
					lowestWeight = weights[index];
					bestDirection = (GridDirection)index;
				}
			}
			if (lowestWeight == -1) {
				break;
			}
			if (bestDirection != GridDirection.None) {
				directions.AddLast(bestDirection);
			}
			// Setting the slot to -1 takes it out of later passes. When every slot from 1 to 9 is
			// -1, the next pass breaks out.
			weights[(Int32)bestDirection] = -1;
		}
		return directions;
	}
}
