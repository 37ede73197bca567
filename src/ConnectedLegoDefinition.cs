using UnityEngine;
using System;

/// <summary>
/// The definition for a Lego that automatically assigns particular collision sprites when connecting against adjacent
/// legos in basic blocks or collision grids.
/// </summary>
[AddComponentMenu("Lego/Connected Lego Definition")]
public class ConnectedLegoDefinition : LegoDefinition
{
	[SerializeField]
	protected LegoDefinition m_none;

	[SerializeField]
	protected LegoDefinition m_N;

	[SerializeField]
	protected LegoDefinition m_S;

	[SerializeField]
	protected LegoDefinition m_E;

	[SerializeField]
	protected LegoDefinition m_W;

	[SerializeField]
	protected LegoDefinition m_NE;

	[SerializeField]
	protected LegoDefinition m_NE_9;

	[SerializeField]
	protected LegoDefinition m_NS;

	[SerializeField]
	protected LegoDefinition m_NW;

	[SerializeField]
	protected LegoDefinition m_NW_7;

	[SerializeField]
	protected LegoDefinition m_ES;

	[SerializeField]
	protected LegoDefinition m_ES_3;

	[SerializeField]
	protected LegoDefinition m_EW;

	[SerializeField]
	protected LegoDefinition m_SW;

	[SerializeField]
	protected LegoDefinition m_SW_1;

	[SerializeField]
	protected LegoDefinition m_NES;

	[SerializeField]
	protected LegoDefinition m_NES_9;

	[SerializeField]
	protected LegoDefinition m_NES_3;

	[SerializeField]
	protected LegoDefinition m_NES_93;

	[SerializeField]
	protected LegoDefinition m_NEW;

	[SerializeField]
	protected LegoDefinition m_NEW_9;

	[SerializeField]
	protected LegoDefinition m_NEW_7;

	[SerializeField]
	protected LegoDefinition m_NEW_97;

	[SerializeField]
	protected LegoDefinition m_NSW;

	[SerializeField]
	protected LegoDefinition m_NSW_1;

	[SerializeField]
	protected LegoDefinition m_NSW_7;

	[SerializeField]
	protected LegoDefinition m_NSW_17;

	[SerializeField]
	protected LegoDefinition m_ESW;

	[SerializeField]
	protected LegoDefinition m_ESW_3;

	[SerializeField]
	protected LegoDefinition m_ESW_1;

	[SerializeField]
	protected LegoDefinition m_ESW_31;

	[SerializeField]
	protected LegoDefinition m_all;

	[SerializeField]
	protected LegoDefinition m_all_9;

	[SerializeField]
	protected LegoDefinition m_all_3;

	[SerializeField]
	protected LegoDefinition m_all_1;

	[SerializeField]
	protected LegoDefinition m_all_7;

	[SerializeField]
	protected LegoDefinition m_all_93;

	[SerializeField]
	protected LegoDefinition m_all_91;

	[SerializeField]
	protected LegoDefinition m_all_97;

	[SerializeField]
	protected LegoDefinition m_all_31;

	[SerializeField]
	protected LegoDefinition m_all_37;

	[SerializeField]
	protected LegoDefinition m_all_17;

	[SerializeField]
	protected LegoDefinition m_all_931;

	[SerializeField]
	protected LegoDefinition m_all_937;

	[SerializeField]
	protected LegoDefinition m_all_917;

	[SerializeField]
	protected LegoDefinition m_all_317;

	[SerializeField]
	protected LegoDefinition m_all_9317;

	/// <summary>
	/// Initializes the specified lego from definition to definition, on the location given, based on the
	/// level information provided.
	/// </summary>
	/// <param name="level">Level.</param>
	/// <param name="position">Position.</param>
	public override LegoDefinition Initialize( Level level, IVector2 position )
	{
		// Get the existence of a connection for every direction in the GridDirection enum...
		bool[] adjacentExistance = new bool[10];

		// Relies on the GridDirection values fitting in the 10-slot array. The indices 1 to 9 used
		// below line up like numpad positions.
		foreach (GridDirection gridDirection in Enum.GetValues( typeof( GridDirection ) ))
		{
			IVector2 checkPosition = position;
			checkPosition.ApplyDirection( gridDirection );

			// If the checked position is outside the boundaries of the level, fall back to true.
			if (checkPosition.x <= 0 || checkPosition.y <= 0 || checkPosition.x >= level.blueprintSize.x + 1 || checkPosition.y >= level.blueprintSize.y + 1)
			{
				// Cells outside the level count as open, the same as air.
				adjacentExistance[(int)gridDirection] = true;
			}
			// If we've found an air lego in the blueprint, record that it exists.
			else if (level.blueprint[checkPosition.x - 1 + ((checkPosition.y - 1) * level.blueprintSize.x)] == 0)
			{
				adjacentExistance[(int)gridDirection] = true;
			}
			// Any other instance is assumed to be an in-bound, non-air instance.
			else
			{
				adjacentExistance[(int)gridDirection] = false;
			}
		}

		LegoDefinition returnValue = null;

		// The logic's quite messy, but basically, check connections in clockwise rotation, find out which neighbors are vacant,
		// and assign an appropriate Lego based on our findings.
		if (adjacentExistance[8])
		{
			if (adjacentExistance[6])
			{
				if (adjacentExistance[2])
				{
					if (adjacentExistance[4])
					{
						// All four cardinal neighbours are open, so only the four diagonals decide
						// which variant is used.
						returnValue = GetCollisionForWalledOffCell(adjacentExistance);
					}
					else
					{
						if (adjacentExistance[9] == false)
						{
							if (adjacentExistance[3] == false)
							{
								returnValue = m_NES_93;
							}
							else
							{
								returnValue = m_NES_9;
							}
						}
						else
						{
							if (adjacentExistance[3] == false)
							{
								returnValue = m_NES_3;
							}
							else
							{
								returnValue = m_NES;
							}
						}
					}
				}
				else
				{
					if (adjacentExistance[4])
					{
						if (adjacentExistance[9] == false)
						{
							if (adjacentExistance[7] == false)
							{
								returnValue = m_NEW_97;
							}
							else
							{
								returnValue = m_NEW_9;
							}
						}
						else
						{
							if (adjacentExistance[7] == false)
							{
								returnValue = m_NEW_7;
							}
							else
							{
								returnValue = m_NEW;
							}
						}
					}
					else
					{
						if (adjacentExistance[9] == false)
						{
							returnValue = m_NE_9;
						}
						else
						{
							returnValue = m_NE;
						}
					}
				}
			}
			else if (adjacentExistance[2])
			{
				if (adjacentExistance[4])
				{
					if (adjacentExistance[7] == false)
					{
						if (adjacentExistance[1] == false)
						{
							returnValue = m_NSW_17;
						}
						else
						{
							returnValue = m_NSW_7;
						}
					}
					else
					{
						if (adjacentExistance[1] == false)
						{
							returnValue = m_NSW_1;
						}
						else
						{
							returnValue = m_NSW;
						}
					}
				}
				else
				{
					returnValue = m_NS;
				}
			}
			else if (adjacentExistance[4])
			{
				if (adjacentExistance[7] == false)
				{
					returnValue = m_NW_7;
				}
				else
				{
					returnValue = m_NW;
				}
			}
			else
			{
				returnValue = m_N;
			}
		}
		else if (adjacentExistance[6])
		{
			if (adjacentExistance[2] && adjacentExistance[4])
			{
				if (adjacentExistance[3] == false)
				{
					if (adjacentExistance[1] == false)
					{
						returnValue = m_ESW_31;
					}
					else
					{
						returnValue = m_ESW_3;
					}
				}
				else
				{
					if (adjacentExistance[1] == false)
					{
						returnValue = m_ESW_1;
					}
					else
					{
						returnValue = m_ESW;
					}
				}
			}
			else if (adjacentExistance[2])
			{
				if (adjacentExistance[3] == false)
				{
					returnValue = m_ES_3;
				}
				else
				{
					returnValue = m_ES;
				}
			}
			else if (adjacentExistance[4])
			{
				returnValue = m_EW;
			}
			else
			{
				returnValue = m_E;
			}
		}
		else if (adjacentExistance[2])
		{
			if (adjacentExistance[4])
			{
				if (adjacentExistance[1] == false)
				{
					// Like the other branches, the chosen definition is initialized below before
					// being returned.
					returnValue = m_SW_1;
				}
				else
				{
					returnValue = m_SW;
				}
			}
			else
			{
				returnValue = m_S;
			}
		}
		else if (adjacentExistance[4])
		{
			returnValue = m_W;
		}
		else
		{
			returnValue = m_none;
		}

		// Make sure we're not routing to ourselves (sanity check p sure)
		if (this != returnValue)
		{
			return returnValue.Initialize( level, position );
		}

		return null;
	}

	/// <summary>
	/// Converts from the adjacency array to a Lego to select based on the definition's setting for absolute walled cells.
	/// This is explored separately to maintain a reusable interface to use in outside systems if necessary.
	/// </summary>
	/// <returns>The Lego to render based off of adjacency.</returns>
	/// <param name="adjacentCollision">Adjacency array; a mimic of GridDirection.</param>
	protected LegoDefinition GetCollisionForWalledOffCell(bool[] adjacentCollision)
	{
		// Nests 9, 3, 1, 7 in that order. Each false value adds its digit to the field name, so
		// all 16 combinations are covered.
		if (adjacentCollision[9] == false)
		{
			if (adjacentCollision[3] == false)
			{
				if (adjacentCollision[1] == false)
				{
					if (adjacentCollision[7] == false)
					{
						return m_all_9317;
					}
					else
					{
						return m_all_931;
					}
				}
				else
				{
					if (adjacentCollision[7] == false)
					{
						return m_all_937;
					}
					else
					{
						return m_all_93;
					}
				}
			}
			else
			{
				if (adjacentCollision[1] == false)
				{
					if (adjacentCollision[7] == false)
					{
						return m_all_917;
					}
					else
					{
						return m_all_91;
					}
				}
				else
				{
					if (adjacentCollision[7] == false)
					{
						return m_all_97;
					}
					else
					{
						return m_all_9;
					}
				}
			}
		}
		else
		{
			if (adjacentCollision[3] == false)
			{
				if (adjacentCollision[1] == false)
				{
					if (adjacentCollision[7] == false)
					{
						return m_all_317;
					}
					else
					{
						return m_all_31;
					}
				}
				else
				{
					if (adjacentCollision[7] == false)
					{
						return m_all_37;
					}
					else
					{
						return m_all_3;
					}
				}
			}
			else
			{
				if (adjacentCollision[1] == false)
				{
					if (adjacentCollision[7] == false)
					{
						return m_all_17;
					}
					else
					{
						return m_all_1;
					}
				}
				else
				{
					if (adjacentCollision[7] == false)
					{
						return m_all_7;
					}
					else
					{
						return m_all;
					}
				}
			}
		}
	}
}
