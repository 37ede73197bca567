/*
 * Drives auto exploration for the player, one step per call, over static state kept between calls.
 * AutoExplore checks that exploring is allowed, then keeps a current destination and a cached
 * path. It returns the next step or a failure whose message the caller can post. Destinations come
 * first from visible items, then from frontier cells next to seen open ground while the level is
 * unexplored. After full exploration they come from rotating lists of interactables and then
 * portals. Clear resets all of this state.
 */
using System.Collections.Generic;
using System;
using System.Linq;
using UnityEngine;

/// <summary>
/// Outcome of one call: a next step on success, or a message and colour on failure.
/// </summary>
public struct AutoExploreResult
{
	public bool successful;
	public IVector2 nextStep;
	public string failMessage;
	public MessageColor failMessageColor;

	/// <summary>
	/// Success form. Given false, it logs a warning and stores a generic failure with nextStep
	/// (-1,-1).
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
			Debug.LogWarning("AutoExploreResult: Success constructor used for a fail result.");
			this.successful = initSuccessful;
			this.nextStep = new IVector2(-1, -1);
			this.failMessage = "Undefined auto explore failure.";
			this.failMessageColor = MessageColor.Warning;
		}
	}

	/// <summary>
	/// Failure form. Given true, it logs a warning and leaves the message empty, so PostFailMessage
	/// posts nothing.
	/// </summary>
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

	/// <summary>
	/// Empty messages are skipped, which AutoExplore uses to stop silently when a destination is
	/// reached.
	/// </summary>
	public void PostFailMessage()
	{
		if (this.failMessage != string.Empty)
		{
			MessageLog.AddMessageAndAcknowledge(this.failMessage, this.failMessageColor, false);
		}
	}
}

public class DemonAutoExplorer : MonoBehaviour
{
	/// <summary>
	/// Travel category after full exploration, advanced in order by
	/// GeneratePostExploreDestinations. None is the reset state and End marks the wrap point.
	/// </summary>
	protected enum PostExploreTravelPriority
	{
		None,
		Interactables,
		Portals,
		End,
	}

	/// <summary>
	/// Returns at most one step per call; the caller moves the player and calls again. Several
	/// branches clear a frontier destination and recurse to pick the next one at once, so arriving
	/// at a frontier keeps exploring. Arriving at an item or travel target ends with an empty,
	/// silent failure.
	/// </summary>
	public static AutoExploreResult AutoExplore()
	{
		AutoExploreResult result = CheckAutoExploreValidity(false);
		if (!result.successful)
		{
			return result;
		}
		{
			// An item cell the player stands on joins the ignore list, so FindClosestKnownItem
			// skips it until the list is emptied.
			Cell cell = Demon.activeLevel.GetCell(Demon.player.position);
			if (cell.items.Count > 0)
			{
				m_ignoreItemPositions.Add(Demon.player.position);
			}
		}
		// The first call after the level becomes fully explored stops with a tutorial message and
		// sets the acknowledgement, which makes GetNewDestination switch to travel targets on
		// later calls. If the level stops counting as fully explored, the flag drops so exploring
		// resumes.
		if (m_fullExploreAcknowledged)
		{
			if (!Demon.activeLevel.fullyExplored)
			{
				m_fullExploreAcknowledged = false;
			}
		}
		else if (Demon.activeLevel.fullyExplored)
		{
			if (m_destinationIsExploration)
			{
				m_currentDestination = new IVector2(-1, -1);
				m_currentPath.Clear();
				m_destinationIsExploration = false;
			}
			m_fullExploreAcknowledged = true;
			return new AutoExploreResult(false, "This level has been fully explored. Press 'o' to revisit points of interest and portals, or Shift + 'p' to travel to a specific destination.", MessageColor.Tutorial);
		}
		if (!ActiveDestination() && !GetNewDestination())
		{
			return new AutoExploreResult(false, "There doesn't seem to be anything of further interest in this level.", MessageColor.Caution);
		}
		// Checked again because GetNewDestination may just have set the destination.
		if (ActiveDestination())
		{
			Cell destinationCell = Demon.activeLevel.GetCell(m_currentDestination);
			if (destinationCell == null)
			{
				m_currentDestination = new IVector2(-1, -1);
				m_currentPath.Clear();
				if (m_destinationIsExploration)
				{
					m_destinationIsExploration = false;
					return AutoExplore();
				}
				return new AutoExploreResult(false, "Invalid auto explore destination.", MessageColor.Caution);
			}
			else
			{
				// A walkable destination counts as reached only when the player stands on it.
				if (!destinationCell.solid)
				{
					if (Demon.player.position.x == destinationCell.position.x)
					{
						if (Demon.player.position.y == destinationCell.position.y)
						{
							m_currentDestination = new IVector2(-1, -1);
							m_currentPath.Clear();
							if (m_destinationIsExploration)
							{
								m_destinationIsExploration = false;
								return AutoExplore();
							}
							return new AutoExploreResult(false, string.Empty, MessageColor.Normal);
						}
					}
				}

				// A solid destination cannot be stood on, so being within one step of it counts as
				// arrival.
				if (destinationCell.solid && GridUtility.GetWalkDistanceTo(Demon.player.position, destinationCell.position) <= 1)
				{
					m_currentDestination = new IVector2(-1, -1);
					m_currentPath.Clear();
					if (m_destinationIsExploration)
					{
						m_destinationIsExploration = false;
						return AutoExplore();
					}
					return new AutoExploreResult(false, string.Empty, MessageColor.Normal);
				}
				// A cached path that still ends at the destination is stale when its first step is
				// not next to the player, as after a move by other means. It is dropped and
				// recomputed below, except that a frontier target is abandoned and a new one
				// sought.
				if (m_currentPath.Count > 0)
				{
					if (m_currentPath.Last.Value.x == m_currentDestination.x)
					{
						if (m_currentPath.Last.Value.y == m_currentDestination.y)
						{
							if (GridUtility.GetWalkDistanceTo(Demon.player.position, m_currentPath.First.Value) != 1)
							{
								m_currentPath = new LinkedList<IVector2>();
								if (m_destinationIsExploration)
								{
									m_currentDestination = new IVector2(-1, -1);
									m_currentPath.Clear();
									m_destinationIsExploration = false;
									return AutoExplore();
								}
							}
						}
					}
				}
				if (m_currentPath.Count <= 0)
				{
					// If this is still empty, the code below treats the destination as
					// unreachable.
					m_currentPath = PathingUtility.GetPath(Demon.player, Demon.player.position, m_currentDestination, PathingMode.Travel, false);
				}
				if (m_currentPath.Count > 0)
				{
					// Steps are taken from the front, so each call advances one cell along the
					// cached path.
					AutoExploreResult step = new AutoExploreResult(true, m_currentPath.First.Value);
					m_currentPath.RemoveFirst();
					return step;
				}
				// An unreachable item or travel target joins the ignore list, so
				// FindClosestKnownItem will not pick that position again. Unreachable frontier
				// targets are just dropped.
				if (!m_destinationIsExploration)
				{
					m_ignoreItemPositions.Add(m_currentDestination);
				}
				m_currentDestination = new IVector2(-1, -1);
				m_destinationIsExploration = false;
			}
		}
		Debug.Log("playerPosition: " + Demon.player.position.x + "," + Demon.player.position.y + " m_currentDestination: " + m_currentDestination.x + "," + m_currentDestination.y);
		return new AutoExploreResult(false, "There doesn't seem to be anything of further interest in this level.", MessageColor.Caution);
	}

	/// <summary>
	/// Any negative coordinate means no destination; (-1,-1) is the sentinel used throughout.
	/// </summary>
	protected static bool ActiveDestination()
	{
		return m_currentDestination.x >= 0 && m_currentDestination.y >= 0;
	}

	/// <summary>
	/// Resets every static field. m_currentPath is cleared in place rather than replaced.
	/// </summary>
	public static void Clear()
	{
		m_currentDestination = new IVector2(-1, -1);
		m_destinationIsExploration = false;
		m_fullExploreAcknowledged = false;
		m_ignoreItemPositions = new List<IVector2>();
		m_postExploreTravelPriority = PostExploreTravelPriority.None;
		m_postExploreDestinations = new List<IVector2>();
		m_currentPath.Clear();
	}

	/// <summary>
	/// Order of preference: the closest visible, unignored item; then a frontier until full
	/// exploration is acknowledged; then a travel target. The exploration flag is cleared first, so
	/// only GetNewExplorationDestination can set it again.
	/// </summary>
	protected static bool GetNewDestination()
	{
		m_destinationIsExploration = false;
		m_currentDestination = FindClosestKnownItem();
		if (ActiveDestination())
		{
			return true;
		}
		if (!m_fullExploreAcknowledged)
		{
			GetNewExplorationDestination();
		}
		else
		{
			GetNewTravelDestination();
			IVector2 currentDestination = m_currentDestination;
			if (ActiveDestination())
			{
				return true;
			}
			// Restores the value saved above, which is (-1,-1) when this line runs. The result is
			// still "no destination".
			m_currentDestination = currentDestination;
		}
		return ActiveDestination();
	}

	protected static void GetNewExplorationDestination()
	{
		
		m_currentDestination = new IVector2(-1, -1);
		m_currentPath.Clear();
		IVector2 size = Demon.activeLevel.size;
		// The larger level dimension, used as the radius of the whole-level fallback pass below.
		int searchRadius = size.x;
		if (size.y > size.x)
		{
			searchRadius = size.y;
		}
		
		// find an open cell around the middle of the active level
		Cell cell = null;
		IVector2 levelCentre = Demon.activeLevel.activeLevelMinimum;
		levelCentre.x = levelCentre.x + Demon.activeLevel.activeLevelMaximum.x / 2;
		levelCentre.y = levelCentre.y + Demon.activeLevel.activeLevelMaximum.y / 2;

		LinkedList<IVector2> positionsAroundPoint = GridUtility.GetPositionsAroundPoint(
		                                                                                levelCentre, 0, searchRadius);
		
		foreach (IVector2 current in positionsAroundPoint)
		{
			cell = Demon.activeLevel.GetCell(current);
			
			if (cell == null || cell.solid)
			{
				continue;
			}
			
			levelCentre = current;
			break;
		}



		// First pass, near the player. A candidate must be OutOfSight yet have a 3x3 neighbour
		// that is InSight and not solid, marking the edge of what is seen now. The winner has the
		// highest GetExploredPercentage within radius 12, which favours gaps in mostly seen areas;
		// ties keep the earlier candidate.
		positionsAroundPoint = GridUtility.GetPositionsAroundPoint(Demon.player.position, 1, 9);
		int bestScore = -1;
		IVector2 bestPosition = Demon.player.position;
		IVector2 neighbour = new IVector2(0, 0);
		foreach (IVector2 candidate in positionsAroundPoint)
		{
			cell = Demon.activeLevel.GetCell(candidate);
			if (cell != null)
			{
				if (cell.visibilityLevel == VisibilityLevel.OutOfSight)
				{
					neighbour.x = 0;
					neighbour.y = 0;
					for (int i = candidate.y - 1; i <= candidate.y + 1; i++)
					{
						for (int j = candidate.x - 1; j <= candidate.x + 1; j++)
						{
							neighbour.x = j;
							neighbour.y = i;
							Cell neighbourCell = Demon.activeLevel.GetCell(neighbour);
							if (neighbourCell != null)
							{
								if (neighbourCell.visibilityLevel == VisibilityLevel.InSight && !neighbourCell.solid)
								{
									int exploredPercentage = GetExploredPercentage(candidate, 12);
									if (exploredPercentage > bestScore)
									{
										bestScore = exploredPercentage;
										bestPosition = candidate;
									}
								}
							}
						}
					}
				}
			}
		}
		// Any qualifying candidate beats the starting -1, so this holds whenever the first pass
		// found one.
		if (bestScore != -1)
		{
			m_currentDestination = bestPosition;
			m_destinationIsExploration = true;
			return;
		}

		// Fallback over the whole level: a neighbour only needs to be not OutOfSight, and
		// closeness adds 2 per step under 20. At 60% explored, walk distance 5 scores 60 + 30 =
		// 90, and the same cell at distance 25 scores 60.
		positionsAroundPoint = GridUtility.GetPositionsAroundPoint(Demon.player.position, 1, searchRadius);
		foreach (IVector2 candidate in positionsAroundPoint)
		{
			cell = Demon.activeLevel.GetCell(candidate);
			if (cell != null)
			{
				if (cell.visibilityLevel == VisibilityLevel.OutOfSight)
				{
					neighbour.x = 0;
					neighbour.y = 0;
					for (int k = candidate.y - 1; k <= candidate.y + 1; k++)
					{
						for (int l = candidate.x - 1; l <= candidate.x + 1; l++)
						{
							neighbour.x = l;
							neighbour.y = k;
							Cell neighbourCell = Demon.activeLevel.GetCell(neighbour);
							if (neighbourCell != null)
							{
								if (neighbourCell.visibilityLevel != VisibilityLevel.OutOfSight && !neighbourCell.solid)
								{
									int score = GetExploredPercentage(candidate, 12);
									int walkDistance = GridUtility.GetWalkDistanceTo(Demon.player.position, candidate);
									if (walkDistance < 20)
									{
										score += (20 - walkDistance) * 2;
									}
									if (score > bestScore)
									{
										bestScore = score;
										bestPosition = candidate;
									}
								}
							}
						}
					}
				}
			}
		}
		// If neither pass finds a candidate, the destination stays (-1,-1).
		if (bestScore != -1)
		{
			m_currentDestination = bestPosition;
			m_destinationIsExploration = true;
			return;
		}
	}
	
	/// <summary>
	/// Uses the remaining list first. Only when it yields nothing is a fresh list built, which also
	/// moves on to the next category.
	/// </summary>
	protected static void GetNewTravelDestination()
	{
		m_currentDestination = new IVector2(-1, -1);
		m_currentPath.Clear();
		if (m_postExploreDestinations.Count > 0)
		{
			m_currentDestination = ChoosePostExploreDestination();
		}
		if (!ActiveDestination())
		{
			m_postExploreDestinations = GeneratePostExploreDestinations();
			if (m_postExploreDestinations.Count > 0)
			{
				m_currentDestination = ChoosePostExploreDestination();
			}
		}
	}

	/// <summary>
	/// Advances the category before searching, so each rebuild moves past the one that ran out.
	/// From None after Clear, Interactables becomes the start; if empty, Portals is tried. At End
	/// the ignore list is emptied and the category resets to None, the next pass steps to
	/// Interactables, and the loop ends with an empty list. The category is left at the one whose
	/// list is returned, for ChoosePostExploreDestination.
	/// </summary>
	protected static List<IVector2> GeneratePostExploreDestinations()
	{
		m_postExploreTravelPriority += 1;
		if (m_postExploreTravelPriority >= PostExploreTravelPriority.End)
		{
			m_ignoreItemPositions = new List<IVector2>();
			m_postExploreTravelPriority = PostExploreTravelPriority.None;
		}
		PostExploreTravelPriority startPriority = m_postExploreTravelPriority;
		bool firstPass = true;
		// Loops until one category gives targets or the cycle returns to where it began. firstPass
		// forces the first pass, since start and current are equal at first.
		while (m_postExploreTravelPriority != startPriority || firstPass)
		{
			firstPass = false;
			if (m_postExploreTravelPriority >= PostExploreTravelPriority.End)
			{
				m_ignoreItemPositions = new List<IVector2>();
				m_postExploreTravelPriority = PostExploreTravelPriority.None;
			}
			else
			{
				if (m_postExploreTravelPriority == PostExploreTravelPriority.Interactables)
				{
					List<IVector2> interactableDestinations = GeneratePostExploreInteractableDestinations();
					if (interactableDestinations.Count > 0)
					{
						return interactableDestinations;
					}
				}
				else if (m_postExploreTravelPriority == PostExploreTravelPriority.Portals)
				{
					List<IVector2> portalDestinations = GeneratePostExplorePortalDestinations();
					if (portalDestinations.Count > 0)
					{
						return portalDestinations;
					}
				}
				// None and empty categories step on to the next category.
				m_postExploreTravelPriority = m_postExploreTravelPriority + 1;
			}
		}
		return new List<IVector2>();
	}

	/// <summary>
	/// Every interactable except one under the player.
	/// </summary>
	protected static List<IVector2> GeneratePostExploreInteractableDestinations()
	{
		List<IVector2> destinations = new List<IVector2>(Demon.activeLevel.interactables.Count);
		foreach (Interactable interactable in Demon.activeLevel.interactables)
		{
			if (Demon.player.position.x != interactable.position.x || Demon.player.position.y != interactable.position.y)
			{
				destinations.Add(interactable.position);
			}
		}
		return destinations;
	}

	/// <summary>
	/// Usable portals, highest uid first, leaving out the one under the player and every other
	/// portal to the same destination level.
	/// </summary>
	protected static List<IVector2> GeneratePostExplorePortalDestinations()
	{
		List<IVector2> destinations = new List<IVector2>(Demon.activeLevel.portals.Count);
		List<Portal> portals = new List<Portal>(Demon.activeLevel.portals.Count);
		string skippedLevel = string.Empty;
		foreach (Portal candidate in Demon.activeLevel.portals)
		{
			if (Demon.player.position.x == candidate.position.x && Demon.player.position.y == candidate.position.y)
			{
				skippedLevel = candidate.destinationLevel;
			}
			else if (candidate.destinationLevel != skippedLevel)
			{
				if (candidate.usable)
				{
					portals.Add(candidate);
				}
			}
		}
		// OrderBy followed by Reverse gives descending uid.
		portals = portals.OrderBy(portal => portal.uid).ToList();
		portals.Reverse();
		// skippedLevel is only known once the player's portal is met, so this second filter
		// removes same-level portals listed before it.
		foreach (Portal candidate in portals)
		{
			if (candidate.destinationLevel != skippedLevel)
			{
				destinations.Add(candidate.position);
			}
		}
		return destinations;
	}

	/// <summary>
	/// Visible, unignored items keep priority during travel. Otherwise the chooser for the current
	/// category is used, and None gives no destination.
	/// </summary>
	protected static IVector2 ChoosePostExploreDestination()
	{
		if (FindClosestKnownItem().x != -1)
		{
			return FindClosestKnownItem();
		}
		if (m_postExploreTravelPriority == PostExploreTravelPriority.Interactables)
		{
			return ChoosePostExploreInteractableDestination();
		}
		if (m_postExploreTravelPriority == PostExploreTravelPriority.Portals)
		{
			return ChoosePostExplorePortalDestination();
		}

		return new IVector2(-1, -1);
	}

	/// <summary>
	/// Drops listed positions whose cell no longer holds an interactable, then picks the shortest
	/// path. Walk distance is checked first, and a path is computed only when it is below the best
	/// so far. The chosen position leaves the list; an empty list returns (-1,-1).
	/// </summary>
	protected static IVector2 ChoosePostExploreInteractableDestination()
	{
		LinkedList<IVector2> goneDestinations = new LinkedList<IVector2>();
		foreach (IVector2 destination in m_postExploreDestinations)
		{
			Cell cell = Demon.activeLevel.GetCell(destination);
			if (cell == null || cell.interactable == null)
			{
				goneDestinations.AddLast(destination);
			}
		}
		foreach (IVector2 destination in goneDestinations)
		{
			m_postExploreDestinations.Remove(destination);
		}
		IVector2 closest = new IVector2(-1, -1);
		int bestDistance = int.MaxValue;
		foreach (IVector2 destination in m_postExploreDestinations)
		{
			int walkDistanceTo = GridUtility.GetWalkDistanceTo(Demon.player.position, destination);
			if (walkDistanceTo < bestDistance)
			{
				int pathDistanceTo = PathingUtility.GetPathDistanceTo(Demon.player, Demon.player.position, destination, PathingMode.PlayerTravel, false);
				if (pathDistanceTo < bestDistance)
				{
					bestDistance = pathDistanceTo;
					closest = destination;
				}
			}
		}
		m_postExploreDestinations.Remove(closest);
		return closest;
	}

	/// <summary>
	/// Takes the portal at the head of the list, which has the highest uid left, and handles every
	/// listed portal to that destination level at once: all are removed and the nearest by path is
	/// returned. If the head cell holds no portal, (-1,-1) is returned with the list unchanged, so
	/// GetNewTravelDestination rebuilds it.
	/// </summary>
	protected static IVector2 ChoosePostExplorePortalDestination()
	{
		Portal portal = null;
		if (m_postExploreDestinations.Count > 0)
		{
			Cell cell = Demon.activeLevel.GetCell(m_postExploreDestinations[0]);
			if (cell != null && cell.portal != null)
			{
				portal = cell.portal;
			}
		}
		if (portal == null)
		{
			return new IVector2(-1, -1);
		}
		List<Portal> sameLevelPortals = new List<Portal>(5);
		foreach (Portal candidate in Demon.activeLevel.portals)
		{
			if (candidate.destinationLevel == portal.destinationLevel)
			{
				if (m_postExploreDestinations.Contains(candidate.position))
				{
					sameLevelPortals.Add(candidate);
				}
			}
		}
		IVector2 closest = new IVector2(-1, -1);
		int bestDistance = int.MaxValue;
		foreach (Portal candidate in sameLevelPortals)
		{
			m_postExploreDestinations.Remove(candidate.position);
			int walkDistanceTo = GridUtility.GetWalkDistanceTo(Demon.player.position, candidate.position);
			if (walkDistanceTo < bestDistance)
			{
				int pathDistanceTo = PathingUtility.GetPathDistanceTo(Demon.player, Demon.player.position, candidate.position, PathingMode.Travel, false);
				if (pathDistanceTo < bestDistance)
				{
					closest = candidate.position;
					bestDistance = pathDistanceTo;
				}
			}
		}
		return closest;
	}

	/// <summary>
	/// Checks, in order, combat, a ProtectCaptureable capture target and the HeldPlusPlus
	/// enchantment; the first that applies gives the failure. priorCheck only swaps the combat
	/// message for a generic one. Success carries no step.
	/// </summary>
	public static AutoExploreResult CheckAutoExploreValidity(bool priorCheck)
	{
		Character spotter = Demon.player.playerController.IsPartyInCombat();
		if (spotter != null)
		{
			if (priorCheck)
			{
				return new AutoExploreResult(false, "You cannot auto-explore while in combat!", MessageColor.Warning);
			}
			if (spotter == Demon.player)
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

	/// <summary>
	/// Closest by walk distance among items not flagged ignored, on cells not OutOfSight, and not
	/// at an ignored position; ties keep the earlier item.
	/// </summary>
	protected static IVector2 FindClosestKnownItem()
	{
		Item closestItem = null;
		int bestDistance = int.MaxValue;
		foreach (Item candidate in Demon.activeLevel.items)
		{
			if (!candidate.ignored)
			{
				if (Demon.activeLevel.GetCell(candidate.position).visibilityLevel != VisibilityLevel.OutOfSight)
				{
					if (!m_ignoreItemPositions.Contains(candidate.position))
					{
						int walkDistanceTo = GridUtility.GetWalkDistanceTo(Demon.player.position, candidate.position);
						if (walkDistanceTo < bestDistance)
						{
							closestItem = candidate;
							bestDistance = walkDistanceTo;
						}
					}
				}
			}
		}
		if (closestItem != null)
		{
			return closestItem.position;
		}
		return new IVector2(-1, -1);
	}

	/// <summary>
	/// Missing cells and cells outside the active level bounds count as explored, as do seen or
	/// solid cells. Integer division rounds down: 150 explored of 200 gives 75.
	/// </summary>
	protected static int GetExploredPercentage(IVector2 position, int radius)
	{
		LinkedList<IVector2> positionsAroundPoint = GridUtility.GetPositionsAroundPoint(position, 0, radius);
		Cell cell = null;
		int cellCount = 0;
		int exploredCount = 0;
		foreach (IVector2 candidate in positionsAroundPoint)
		{
			cell = Demon.activeLevel.GetCell(candidate);
			
			if (cell == null || candidate.x < Demon.activeLevel.activeLevelMinimum.x || candidate.y < Demon.activeLevel.activeLevelMinimum.y || candidate.x > Demon.activeLevel.activeLevelMaximum.x || candidate.y > Demon.activeLevel.activeLevelMaximum.y)
			{
				cellCount++;
				exploredCount++;
			}
			else
			{
				cellCount++;
				if (cell.visibilityLevel != VisibilityLevel.OutOfSight || cell.solid)
				{
					exploredCount++;
				}
			}
		}
		return exploredCount * 100 / cellCount;
	}

	protected static IVector2 m_currentDestination = new IVector2(-1, -1);
	/// <summary>
	/// True when the destination is a frontier cell. Such targets are replaced at once on arrival
	/// or failure instead of ending the run.
	/// </summary>
	protected static bool m_destinationIsExploration = false;
	/// <summary>
	/// Set once the fully explored message has been shown; it switches new destinations from
	/// frontiers to travel targets.
	/// </summary>
	protected static bool m_fullExploreAcknowledged = false;
	protected static PostExploreTravelPriority m_postExploreTravelPriority = PostExploreTravelPriority.None;
	/// <summary>
	/// Positions FindClosestKnownItem skips: item cells the player stood on, and unreachable
	/// non-frontier targets. Emptied when the category cycle wraps and by Clear.
	/// </summary>
	protected static List<IVector2> m_ignoreItemPositions = new List<IVector2>();
	/// <summary>
	/// Remaining travel targets for the current category; entries are removed as they are chosen.
	/// </summary>
	protected static List<IVector2> m_postExploreDestinations = new List<IVector2>();
	/// <summary>
	/// Steps left to the current destination, taken from the front.
	/// </summary>
	protected static LinkedList<IVector2> m_currentPath = new LinkedList<IVector2>();
}
