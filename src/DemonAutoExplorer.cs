using System.Collections.Generic;
using System;
using System.Linq;
using UnityEngine;

/// <summary>
/// One step of auto-explore: the next cell to move to, or a message explaining why no move is made.
/// </summary>
public struct AutoExploreResult
{
	public bool successful;
	public IVector2 nextStep;
	public string failMessage;
	public MessageColor failMessageColor;

	/// <summary>
	/// Success constructor. Called with false, it still builds a failure with a generic message and
	/// logs a warning.
	/// </summary>
	public AutoExploreResult(bool initSuccessful, IVector2 initNextStep)
	{
		if (initSuccessful)
		{
			this.successful = initSuccessful;
			this.nextStep = initNextStep;
			this.failMessage = string.Empty;
			this.failMessageColor = MessageColor.Warning;
		}
		else
		{
			// (-1,-1) is the "no position" value used throughout the explorer.
			Debug.LogWarning("AutoExploreResult: Success constructor used for a fail result.");
			this.successful = initSuccessful;
			this.nextStep = new IVector2(-1, -1);
			this.failMessage = "Undefined auto explore failure.";
			this.failMessageColor = MessageColor.Warning;
		}
	}

	public AutoExploreResult(bool initSuccessful, string initFailMessage, MessageColor initFailMessageColor)
	{
		if (initSuccessful)
		{
			Debug.LogWarning("AutoExploreResult: Fail constructor used for a success result.");
			this.successful = initSuccessful;
			this.nextStep = new IVector2(-1, -1);
			this.failMessage = string.Empty;
			this.failMessageColor = MessageColor.Warning;
		}
		else
		{
			this.successful = initSuccessful;
			this.nextStep = new IVector2(-1, -1);
			this.failMessage = initFailMessage;
			this.failMessageColor = initFailMessageColor;
		}
	}

	public void PostFailMessage()
	{
		// Failures that carry an empty message are silent, used when a destination was simply
		// reached.
		if (this.failMessage != string.Empty)
		{
			MessageLog.AddMessageAndAcknowledge(this.failMessage, this.failMessageColor, false);
		}
	}
}

/// <summary>
/// All state is static, so one explore session is shared by the game. Clear() resets it, for
/// example between levels.
/// </summary>
public class DemonAutoExplorer : MonoBehaviour
{
	protected enum PostExploreTravelPriority
	{
		None,
		Interactables,
		Portals,
		End,
	}

	/// <summary>
	/// Returns the next step toward the current or a newly chosen destination. Reaching an
	/// exploration target recurses right away to pick the next one. Reaching an item or travel
	/// target stops with a silent failure.
	/// </summary>
	public static AutoExploreResult AutoExplore()
	{
		AutoExploreResult result = DemonAutoExplorer.CheckAutoExploreValidity(false);
		if (!result.successful)
		{
			return result;
		}
		{
			Cell cell = Demon.activeLevel.GetCell(Demon.player.position);
			if (cell.items.Count > 0)
			{
				// Items under the player are marked ignored so the explorer does not keep walking
				// back to them.
				DemonAutoExplorer.m_ignoreItemPositions.Add(Demon.player.position);
			}
		}
		// The "fully explored" message is shown once. Later calls go on to travel mode until the
		// level is no longer fully explored.
		if (DemonAutoExplorer.m_fullExploreAcknowledged)
		{
			if (!Demon.activeLevel.fullyExplored)
			{
				DemonAutoExplorer.m_fullExploreAcknowledged = false;
			}
		}
		else if (Demon.activeLevel.fullyExplored)
		{
			// An exploration target is dropped once there is nothing left unseen. Item and travel
			// targets are kept.
			if (DemonAutoExplorer.m_destinationIsExploration)
			{
				DemonAutoExplorer.m_currentDestination = new IVector2(-1, -1);
				DemonAutoExplorer.m_currentPath.Clear();
				DemonAutoExplorer.m_destinationIsExploration = false;
			}
			DemonAutoExplorer.m_fullExploreAcknowledged = true;
			return new AutoExploreResult(false, "This level has been fully explored. Press 'o' to revisit points of interest and portals, or Shift + 'p' to travel to a specific destination.", MessageColor.Tutorial);
		}
		if (!DemonAutoExplorer.ActiveDestination() && !DemonAutoExplorer.GetNewDestination())
		{
			return new AutoExploreResult(false, "There doesn't seem to be anything of further interest in this level.", MessageColor.Caution);
		}
		if (DemonAutoExplorer.ActiveDestination())
		{
			Cell cell2 = Demon.activeLevel.GetCell(DemonAutoExplorer.m_currentDestination);
			if (cell2 == null)
			{
				DemonAutoExplorer.m_currentDestination = new IVector2(-1, -1);
				DemonAutoExplorer.m_currentPath.Clear();
				if (DemonAutoExplorer.m_destinationIsExploration)
				{
					DemonAutoExplorer.m_destinationIsExploration = false;
					// Recursion ends because the exploration flag is cleared first, and the next
					// pick either finds a new target or fails.
					return DemonAutoExplorer.AutoExplore();
				}
				return new AutoExploreResult(false, "Invalid auto explore destination.", MessageColor.Caution);
			}
			else
			{
				if (!cell2.solid)
				{
					if (Demon.player.position.x == cell2.position.x)
					{
						if (Demon.player.position.y == cell2.position.y)
						{
							DemonAutoExplorer.m_currentDestination = new IVector2(-1, -1);
							DemonAutoExplorer.m_currentPath.Clear();
							if (DemonAutoExplorer.m_destinationIsExploration)
							{
								DemonAutoExplorer.m_destinationIsExploration = false;
								return DemonAutoExplorer.AutoExplore();
							}
							return new AutoExploreResult(false, string.Empty, MessageColor.Normal);
						}
					}
				}

				// Solid targets such as interactables can't be entered, so being adjacent counts
				// as arrived.
				if (cell2.solid && GridUtility.GetWalkDistanceTo(Demon.player.position, cell2.position) <= 1)
				{
					DemonAutoExplorer.m_currentDestination = new IVector2(-1, -1);
					DemonAutoExplorer.m_currentPath.Clear();
					if (DemonAutoExplorer.m_destinationIsExploration)
					{
						DemonAutoExplorer.m_destinationIsExploration = false;
						return DemonAutoExplorer.AutoExplore();
					}
					return new AutoExploreResult(false, string.Empty, MessageColor.Normal);
				}
				if (DemonAutoExplorer.m_currentPath.Count > 0)
				{
					if (DemonAutoExplorer.m_currentPath.Last.Value.x == DemonAutoExplorer.m_currentDestination.x)
					{
						if (DemonAutoExplorer.m_currentPath.Last.Value.y == DemonAutoExplorer.m_currentDestination.y)
						{
							// If the cached path no longer starts next to the player, for example
							// after they moved by hand, the path is discarded. Exploration targets
							// are also re-picked, since a better frontier may now exist.
							if (GridUtility.GetWalkDistanceTo(Demon.player.position, DemonAutoExplorer.m_currentPath.First.Value) != 1)
							{
								DemonAutoExplorer.m_currentPath = new LinkedList<IVector2>();
								if (DemonAutoExplorer.m_destinationIsExploration)
								{
									DemonAutoExplorer.m_currentDestination = new IVector2(-1, -1);
									DemonAutoExplorer.m_currentPath.Clear();
									DemonAutoExplorer.m_destinationIsExploration = false;
									return DemonAutoExplorer.AutoExplore();
								}
							}
						}
					}
				}
				if (DemonAutoExplorer.m_currentPath.Count <= 0)
				{
					// Only replans when no cached path remains, so a path is computed once and
					// then consumed one step per call.
					DemonAutoExplorer.m_currentPath = PathingUtility.GetPath(Demon.player, Demon.player.position, DemonAutoExplorer.m_currentDestination, PathingMode.Travel, false);
				}
				if (DemonAutoExplorer.m_currentPath.Count > 0)
				{
					AutoExploreResult result2 = new AutoExploreResult(true, DemonAutoExplorer.m_currentPath.First.Value);
					DemonAutoExplorer.m_currentPath.RemoveFirst();
					return result2;
				}
				if (!DemonAutoExplorer.m_destinationIsExploration)
				{
					DemonAutoExplorer.m_ignoreItemPositions.Add(DemonAutoExplorer.m_currentDestination);
				}
				DemonAutoExplorer.m_currentDestination = new IVector2(-1, -1);
				DemonAutoExplorer.m_destinationIsExploration = false;
			}
		}
		Debug.Log("playerPosition: " + Demon.player.position.x + "," + Demon.player.position.y + " m_currentDestination: " + DemonAutoExplorer.m_currentDestination.x + "," + DemonAutoExplorer.m_currentDestination.y);
		return new AutoExploreResult(false, "There doesn't seem to be anything of further interest in this level.", MessageColor.Caution);
	}

	protected static bool ActiveDestination()
	{
		return DemonAutoExplorer.m_currentDestination.x >= 0 && DemonAutoExplorer.m_currentDestination.y >= 0;
	}

	public static void Clear()
	{
		DemonAutoExplorer.m_currentDestination = new IVector2(-1, -1);
		DemonAutoExplorer.m_destinationIsExploration = false;
		DemonAutoExplorer.m_fullExploreAcknowledged = false;
		DemonAutoExplorer.m_ignoreItemPositions = new List<IVector2>();
		DemonAutoExplorer.m_postExploreTravelPriority = DemonAutoExplorer.PostExploreTravelPriority.None;
		DemonAutoExplorer.m_postExploreDestinations = new List<IVector2>();
		DemonAutoExplorer.m_currentPath.Clear();
	}

	/// <summary>
	/// Priority: nearest visible item first, then unseen frontier while exploring, then
	/// interactables and portals once full exploration has been acknowledged.
	/// </summary>
	protected static bool GetNewDestination()
	{
		DemonAutoExplorer.m_destinationIsExploration = false;
		DemonAutoExplorer.m_currentDestination = DemonAutoExplorer.FindClosestKnownItem();
		if (DemonAutoExplorer.ActiveDestination())
		{
			return true;
		}
		if (!DemonAutoExplorer.m_fullExploreAcknowledged)
		{
			DemonAutoExplorer.GetNewExplorationDestination();
		}
		else
		{
			DemonAutoExplorer.GetNewTravelDestination();
			IVector2 currentDestination = DemonAutoExplorer.m_currentDestination;
			if (DemonAutoExplorer.ActiveDestination())
			{
				return true;
			}
			// Restores the value saved at 593, which is (-1,-1) when this line runs. The result is
			// still "no destination".
			DemonAutoExplorer.m_currentDestination = currentDestination;
		}
		return DemonAutoExplorer.ActiveDestination();
	}

	protected static void GetNewExplorationDestination()
	{
		
		DemonAutoExplorer.m_currentDestination = new IVector2(-1, -1);
		DemonAutoExplorer.m_currentPath.Clear();
		IVector2 size = Demon.activeLevel.size;
		int num = size.x;
		if (size.y > size.x)
		{
			num = size.y;
		}
		
		// find an open cell around the middle of the active level
		Cell cell = null;
		// This centre cell is worked out but never used by the frontier searches below.
		IVector2 iVector = Demon.activeLevel.activeLevelMinimum;
		iVector.x = iVector.x + Demon.activeLevel.activeLevelMaximum.x / 2;
		iVector.y = iVector.y + Demon.activeLevel.activeLevelMaximum.y / 2;

		LinkedList<IVector2> positionsAroundPoint = GridUtility.GetPositionsAroundPoint(
		                                                                                iVector, 0, num);
		
		foreach (IVector2 current in positionsAroundPoint)
		{
			cell = Demon.activeLevel.GetCell(current);
			
			if (cell == null || cell.solid)
			{
				continue;
			}
			
			iVector = current;
			break;
		}



		// First pass, within 9 cells of the player: picks unknown cells next to an open, in-sight
		// cell. The one whose 12-radius area is most explored wins, which favours small pockets
		// next to the player.
		positionsAroundPoint = GridUtility.GetPositionsAroundPoint(Demon.player.position, 1, 9);
		int num3 = -1;
		IVector2 a = Demon.player.position;
		IVector2 current2 = new IVector2(0, 0);
		foreach (IVector2 current3 in positionsAroundPoint)
		{
			cell = Demon.activeLevel.GetCell(current3);
			if (cell != null)
			{
				if (cell.visibilityLevel == VisibilityLevel.OutOfSight)
				{
					current2.x = 0;
					current2.y = 0;
					for (int i = current3.y - 1; i <= current3.y + 1; i++)
					{
						for (int j = current3.x - 1; j <= current3.x + 1; j++)
						{
							current2.x = j;
							current2.y = i;
							Cell cell2 = Demon.activeLevel.GetCell(current2);
							if (cell2 != null)
							{
								if (cell2.visibilityLevel == VisibilityLevel.InSight && !cell2.solid)
								{
									int exploredPercentage = DemonAutoExplorer.GetExploredPercentage(current3, 12);
									if (exploredPercentage > num3)
									{
										num3 = exploredPercentage;
										a = current3;
									}
								}
							}
						}
					}
				}
			}
		}
		if (num3 != -1)
		{
			DemonAutoExplorer.m_currentDestination = a;
			DemonAutoExplorer.m_destinationIsExploration = true;
			return;
		}

		// Second pass, level-wide: borders may be any seen cell, not just in-sight ones. Cells
		// within 20 steps get up to +40, so (20 - 5) * 2 = +30 for a cell 5 steps away.
		positionsAroundPoint = GridUtility.GetPositionsAroundPoint(Demon.player.position, 1, num);
		foreach (IVector2 current4 in positionsAroundPoint)
		{
			cell = Demon.activeLevel.GetCell(current4);
			if (cell != null)
			{
				if (cell.visibilityLevel == VisibilityLevel.OutOfSight)
				{
					current2.x = 0;
					current2.y = 0;
					for (int k = current4.y - 1; k <= current4.y + 1; k++)
					{
						for (int l = current4.x - 1; l <= current4.x + 1; l++)
						{
							current2.x = l;
							current2.y = k;
							Cell cell3 = Demon.activeLevel.GetCell(current2);
							if (cell3 != null)
							{
								if (cell3.visibilityLevel != VisibilityLevel.OutOfSight && !cell3.solid)
								{
									int num4 = DemonAutoExplorer.GetExploredPercentage(current4, 12);
									int num5 = GridUtility.GetWalkDistanceTo(Demon.player.position, current4);
									if (num5 < 20)
									{
										num4 += (20 - num5) * 2;
									}
									if (num4 > num3)
									{
										num3 = num4;
										a = current4;
									}
								}
							}
						}
					}
				}
			}
		}
		if (num3 != -1)
		{
			DemonAutoExplorer.m_currentDestination = a;
			DemonAutoExplorer.m_destinationIsExploration = true;
			return;
		}
	}
	
	protected static void GetNewTravelDestination()
	{
		DemonAutoExplorer.m_currentDestination = new IVector2(-1, -1);
		DemonAutoExplorer.m_currentPath.Clear();
		if (DemonAutoExplorer.m_postExploreDestinations.Count > 0)
		{
			DemonAutoExplorer.m_currentDestination = DemonAutoExplorer.ChoosePostExploreDestination();
		}
		if (!DemonAutoExplorer.ActiveDestination())
		{
			DemonAutoExplorer.m_postExploreDestinations = DemonAutoExplorer.GeneratePostExploreDestinations();
			if (DemonAutoExplorer.m_postExploreDestinations.Count > 0)
			{
				DemonAutoExplorer.m_currentDestination = DemonAutoExplorer.ChoosePostExploreDestination();
			}
		}
	}

	protected static List<IVector2> GeneratePostExploreDestinations()
	{
		// Moves on to the next category each time the list runs out: None, then Interactables,
		// then Portals, then wrapping back. On a wrap the item ignore list is also reset, so
		// skipped items can be chosen again.
		DemonAutoExplorer.m_postExploreTravelPriority += 1;
		if (DemonAutoExplorer.m_postExploreTravelPriority >= DemonAutoExplorer.PostExploreTravelPriority.End)
		{
			DemonAutoExplorer.m_ignoreItemPositions = new List<IVector2>();
			DemonAutoExplorer.m_postExploreTravelPriority = DemonAutoExplorer.PostExploreTravelPriority.None;
		}
		DemonAutoExplorer.PostExploreTravelPriority postExploreTravelPriority = DemonAutoExplorer.m_postExploreTravelPriority;
		bool flag = true;
		// Loops until one category gives targets or the cycle returns to where it began. flag
		// forces the first pass, since start and current are equal at first.
		while (DemonAutoExplorer.m_postExploreTravelPriority != postExploreTravelPriority || flag)
		{
			flag = false;
			if (DemonAutoExplorer.m_postExploreTravelPriority >= DemonAutoExplorer.PostExploreTravelPriority.End)
			{
				DemonAutoExplorer.m_ignoreItemPositions = new List<IVector2>();
				DemonAutoExplorer.m_postExploreTravelPriority = DemonAutoExplorer.PostExploreTravelPriority.None;
			}
			else
			{
				if (DemonAutoExplorer.m_postExploreTravelPriority == DemonAutoExplorer.PostExploreTravelPriority.Interactables)
				{
					List<IVector2> list = DemonAutoExplorer.GeneratePostExploreInteractableDestinations();
					if (list.Count > 0)
					{
						return list;
					}
				}
				else if (DemonAutoExplorer.m_postExploreTravelPriority == DemonAutoExplorer.PostExploreTravelPriority.Portals)
				{
					List<IVector2> list2 = DemonAutoExplorer.GeneratePostExplorePortalDestinations();
					if (list2.Count > 0)
					{
						return list2;
					}
				}
				DemonAutoExplorer.m_postExploreTravelPriority = DemonAutoExplorer.m_postExploreTravelPriority + 1;
			}
		}
		return new List<IVector2>();
	}

	protected static List<IVector2> GeneratePostExploreInteractableDestinations()
	{
		List<IVector2> list = new List<IVector2>(Demon.activeLevel.interactables.Count);
		foreach (Interactable current in Demon.activeLevel.interactables)
		{
			if (Demon.player.position.x != current.position.x || Demon.player.position.y != current.position.y)
			{
				list.Add(current.position);
			}
		}
		return list;
	}

	protected static List<IVector2> GeneratePostExplorePortalDestinations()
	{
		List<IVector2> list = new List<IVector2>(Demon.activeLevel.portals.Count);
		List<Portal> list2 = new List<Portal>(Demon.activeLevel.portals.Count);
		string text = string.Empty;
		foreach (Portal current in Demon.activeLevel.portals)
		{
			// A portal the player stands on is skipped, along with later portals to the same
			// level. Portals seen before it are filtered again by the second loop.
			if (Demon.player.position.x == current.position.x && Demon.player.position.y == current.position.y)
			{
				text = current.destinationLevel;
			}
			else if (current.destinationLevel != text)
			{
				if (current.usable)
				{
					list2.Add(current);
				}
			}
		}
		// Sorted by uid and then reversed, so the portal with the highest uid comes first.
		// ChoosePostExplorePortalDestination then aims for that portal's destination level.
		list2 = Enumerable.ToList<Portal>(Enumerable.OrderBy<Portal, int>(list2, new Func<Portal, int>((Portal portal) => portal.uid)));
		list2.Reverse();
		foreach (Portal current2 in list2)
		{
			if (current2.destinationLevel != text)
			{
				list.Add(current2.position);
			}
		}
		return list;
	}

	protected static IVector2 ChoosePostExploreDestination()
	{
		if (DemonAutoExplorer.FindClosestKnownItem().x != -1)
		{
			return DemonAutoExplorer.FindClosestKnownItem();
		}
		if (DemonAutoExplorer.m_postExploreTravelPriority == DemonAutoExplorer.PostExploreTravelPriority.Interactables)
		{
			return DemonAutoExplorer.ChoosePostExploreInteractableDestination();
		}
		if (DemonAutoExplorer.m_postExploreTravelPriority == DemonAutoExplorer.PostExploreTravelPriority.Portals)
		{
			return DemonAutoExplorer.ChoosePostExplorePortalDestination();
		}

		return new IVector2(-1, -1);
	}

	protected static IVector2 ChoosePostExploreInteractableDestination()
	{
		LinkedList<IVector2> linkedList = new LinkedList<IVector2>();
		foreach (IVector2 current in DemonAutoExplorer.m_postExploreDestinations)
		{
			Cell cell = Demon.activeLevel.GetCell(current);
			// Drops targets whose interactable is gone, for example one that has been used up.
			if (cell == null || cell.interactable == null)
			{
				linkedList.AddLast(current);
			}
		}
		foreach (IVector2 current2 in linkedList)
		{
			DemonAutoExplorer.m_postExploreDestinations.Remove(current2);
		}
		IVector2 result = new IVector2(-1, -1);
		int num = int.MaxValue;
		foreach (IVector2 current3 in DemonAutoExplorer.m_postExploreDestinations)
		{
			int walkDistanceTo = GridUtility.GetWalkDistanceTo(Demon.player.position, current3);
			// The cheap walk distance is checked first, to skip path searches that cannot beat the
			// current best.
			if (walkDistanceTo < num)
			{
				int pathDistanceTo = PathingUtility.GetPathDistanceTo(Demon.player, Demon.player.position, current3, PathingMode.PlayerTravel, false);
				if (pathDistanceTo < num)
				{
					num = pathDistanceTo;
					result = current3;
				}
			}
		}
		// The chosen target is removed so the next call moves on. A (-1,-1) result removes
		// nothing.
		DemonAutoExplorer.m_postExploreDestinations.Remove(result);
		return result;
	}

	protected static IVector2 ChoosePostExplorePortalDestination()
	{
		Portal portal = null;
		if (DemonAutoExplorer.m_postExploreDestinations.Count > 0)
		{
			Cell cell = Demon.activeLevel.GetCell(DemonAutoExplorer.m_postExploreDestinations[0]);
			if (cell != null && cell.portal != null)
			{
				portal = cell.portal;
			}
		}
		if (portal == null)
		{
			return new IVector2(-1, -1);
		}
		List<Portal> list = new List<Portal>(5);
		foreach (Portal current in Demon.activeLevel.portals)
		{
			if (current.destinationLevel == portal.destinationLevel)
			{
				if (DemonAutoExplorer.m_postExploreDestinations.Contains(current.position))
				{
					list.Add(current);
				}
			}
		}
		IVector2 result = new IVector2(-1, -1);
		int num = int.MaxValue;
		foreach (Portal current2 in list)
		{
			// Every portal to that level is removed, so one visit covers all of them, and the
			// nearest reachable one is returned.
			DemonAutoExplorer.m_postExploreDestinations.Remove(current2.position);
			int walkDistanceTo = GridUtility.GetWalkDistanceTo(Demon.player.position, current2.position);
			if (walkDistanceTo < num)
			{
				int pathDistanceTo = PathingUtility.GetPathDistanceTo(Demon.player, Demon.player.position, current2.position, PathingMode.Travel, false);
				if (pathDistanceTo < num)
				{
					result = current2.position;
					num = pathDistanceTo;
				}
			}
		}
		return result;
	}

	public static AutoExploreResult CheckAutoExploreValidity(bool priorCheck)
	{
		// priorCheck is true when called before an explore starts. It is false when an explore is
		// cut short, so the message says who spotted the enemy.
		Character character = Demon.player.playerController.IsPartyInCombat();
		if (character != null)
		{
			if (priorCheck)
			{
				return new AutoExploreResult(false, "You cannot auto-explore while in combat!", MessageColor.Warning);
			}
			if (character == Demon.player)
			{
				return new AutoExploreResult(false, "You have spotted an enemy!", MessageColor.Warning);
			}
			return new AutoExploreResult(false, "One of your allies has spotted an enemy!", MessageColor.Warning);
		}
		else if (Demon.player.captureTarget is ProtectCaptureable)
		{
			return new AutoExploreResult(false, "Shouldn't you protect " + GrammarUtility.ResolveTargetName(Demon.player, Demon.player.captureTargetEntity, string.Empty, string.Empty) + "?", MessageColor.Warning);
		}
		else if (Demon.player.enchantable != null && Demon.player.enchantable.HasEnchantment(EnchantmentType.HeldPlusPlus))
		{
			return new AutoExploreResult(false, "You cannot move while Held to this degree!", MessageColor.Caution);
		}
		return new AutoExploreResult(true, new IVector2(-1, -1));
	}

	protected static IVector2 FindClosestKnownItem()
	{
		Item item = null;
		int num = int.MaxValue;
		foreach (Item current in Demon.activeLevel.items)
		{
			if (!current.ignored)
			{
				if (Demon.activeLevel.GetCell(current.position).visibilityLevel != VisibilityLevel.OutOfSight)
				{
					if (!DemonAutoExplorer.m_ignoreItemPositions.Contains(current.position))
					{
						int walkDistanceTo = GridUtility.GetWalkDistanceTo(Demon.player.position, current.position);
						if (walkDistanceTo < num)
						{
							item = current;
							num = walkDistanceTo;
						}
					}
				}
			}
		}
		if (item != null)
		{
			return item.position;
		}
		return new IVector2(-1, -1);
	}

	/// <summary>
	/// Percentage of cells within radius that are seen or solid. Cells outside the active bounds
	/// count as explored, so edges are not treated as frontier.
	/// </summary>
	protected static int GetExploredPercentage(IVector2 position, int radius)
	{
		LinkedList<IVector2> positionsAroundPoint = GridUtility.GetPositionsAroundPoint(position, 0, radius);
		Cell cell = null;
		int num = 0;
		int num2 = 0;
		foreach (IVector2 current in positionsAroundPoint)
		{
			cell = Demon.activeLevel.GetCell(current);
			
			if (cell == null || current.x < Demon.activeLevel.activeLevelMinimum.x || current.y < Demon.activeLevel.activeLevelMinimum.y || current.x > Demon.activeLevel.activeLevelMaximum.x || current.y > Demon.activeLevel.activeLevelMaximum.y)
			{
				num++;
				num2++;
			}
			else
			{
				num++;
				if (cell.visibilityLevel != VisibilityLevel.OutOfSight || cell.solid)
				{
					num2++;
				}
			}
		}
		return num2 * 100 / num;
	}

	protected static IVector2 m_currentDestination = new IVector2(-1, -1);
	protected static bool m_destinationIsExploration = false;
	protected static bool m_fullExploreAcknowledged = false;
	protected static DemonAutoExplorer.PostExploreTravelPriority m_postExploreTravelPriority = DemonAutoExplorer.PostExploreTravelPriority.None;
	protected static List<IVector2> m_ignoreItemPositions = new List<IVector2>();
	protected static List<IVector2> m_postExploreDestinations = new List<IVector2>();
	protected static LinkedList<IVector2> m_currentPath = new LinkedList<IVector2>();
}
