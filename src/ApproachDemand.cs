/*
 * Runs a negotiation in which an enemy asks the player to come closer, offering to move alone,
 * move with allies, view the map, or refuse. _Initialize counts visible allies on each side and
 * precomputes target cells: the player's first, then one per active ally in Demon.player.actives
 * order. GetPlayerDestination and GetAllyDestinations do the grid searches, and _IsValid runs the
 * same searches to reject demands that could not be carried out. ProcessPlayerResponse dispatches
 * to a Resolve method that queues EntityMover effects, picks a dialogue response and result, and
 * moves to the EnemyResponse state. Map viewing and the post-move review both hide the dialogue
 * viewer and resume through WaitRequest callbacks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[AddComponentMenu("Entity/Components/Demand/Approach Demand")]
public class ApproachDemand : Demand
{
	/// <summary>
	/// In Normal, _Process_EnemyResponse may prompt for a movement review; ViewingMap suppresses
	/// that prompt while the player inspects the map.
	/// </summary>
	protected enum ApproachDemandState
	{
		Normal,
		ViewingMap
	}
	
	protected override bool isUniqueType
	{
		get
		{
			return true;
		}
	}
	
	protected ApproachDemandState m_approachDemandState = ApproachDemandState.Normal;
	
	/// <summary>
	/// Filled by _Initialize: index 0 holds the player's cell, then one entry per active ally in
	/// Demon.player.actives order, with (-1, -1) where no cell was found. ResolveMoveGroup removes
	/// entries from the end as it consumes them.
	/// </summary>
	protected LinkedList<IVector2> m_newPositions = new LinkedList<IVector2>();
	
	/// <summary>
	/// When set, an enemy with at least two failures in this negotiation chooses the ambush
	/// responses.
	/// </summary>
	[SerializeField]
	protected bool m_ambushInterest = false;
	
	protected int m_visiblePlayerAllies = 0;
	protected int m_visibleEnemyAllies = 0;
	
	protected int m_allyDeathsObserved = 0;
	
	protected DialogueType m_responseType = DialogueType.ApproachDemand;
	
	/// <summary>
	/// Set while a post-move review prompt is pending, so later calls to _Process_EnemyResponse do
	/// not queue a second prompt.
	/// </summary>
	protected bool m_waitingForMovementReview = false;

	public ApproachDemand()
	{

	}

	//overridable section

	protected override string GetEnemyDemandText()
	{
		return m_enemy.personality.GetDialogueString(DialogueType.ApproachDemand, null);
	}
	
	protected override string GetEnemyResponseText()
	{
		return m_enemy.personality.GetDialogueString(m_responseType, null);
	}
	
	protected override List<string> GetPlayerOptionsText()
	{
		List<string> returnStrings = new List<string>();
		returnStrings.Add("Agree, move closer alone.");
		returnStrings.Add("Agree, move closer with allies.");
		returnStrings.Add("View surroundings (does not affect outcome).");
		returnStrings.Add("Refuse.");
		return returnStrings;
	}
	
	protected override void _Initialize()
	{
		m_approachDemandState = ApproachDemandState.Normal;
		
		m_newPositions = new LinkedList<IVector2>();
		
		m_waitingForMovementReview = false;
		
		// Starts at -1, so the first hostile character seen brings it to zero; three visible
		// hostile characters give 2. With none, it stays -1, which takes 25 off the anger chance
		// in ResolveMoveGroup.
		m_visiblePlayerAllies = -1;
		m_visibleEnemyAllies = 0;
		if(m_enemy.sightTracker != null)
		{
			foreach(Character visibleCharacter in m_enemy.sightTracker.GetAllVisibleCharacters())
			{
				if(visibleCharacter == m_enemy)
				{
					continue;
				}
				
				// Characters under a disabling enchantment, or at 40% health or less, are counted
				// on neither side.
				if(visibleCharacter.enchantable != null && visibleCharacter.enchantable.AnyDisablingEnchantment())
				{
					continue;
				}
				
				if(visibleCharacter.damageable != null && visibleCharacter.damageable.basePercentHealth <= 40)
				{
					continue;
				}
	
				// Reaction is taken from the visible character toward the enemy: friendly
				// characters count as the enemy's allies, hostile ones as the player's.
				if(visibleCharacter.GetReaction(m_enemy) == Reaction.Friendly)
				{
					m_visibleEnemyAllies += 1;
				}
				else if(visibleCharacter.GetReaction(m_enemy) == Reaction.Hostile)
				{
					m_visiblePlayerAllies += 1;
				}
			}
		}
		
		
		m_allyDeathsObserved = 0;
		TalkCaptureable thisCaptureable = m_enemy.captureable as TalkCaptureable;
		if(thisCaptureable != null)
		{
			m_allyDeathsObserved = thisCaptureable.allyDeathsObserved;
		}
		
		// The player's destination must come first, because the ally search aims at it and
		// ResolveMoveGroup reads it as the last entry left after the allies' entries are removed.
		m_newPositions.AddLast(GetPlayerDestination(m_enemy));
		
		LinkedList<IVector2> allyDestinations = GetAllyDestinations(m_newPositions.First.Value);
		foreach(IVector2 thisPosition in allyDestinations)
		{
			m_newPositions.AddLast(thisPosition);
		}
	}
	
	/// <summary>
	/// Rejects the demand when the two are fewer than four walk steps apart, when no cell other
	/// than the player's own is found, or when any active ally gets no cell (marked by -1
	/// coordinates).
	/// </summary>
	protected override bool _IsValid(Player player, Entity enemy, LinkedList<string> historyStrings)
	{
		// Entities must be a minimum distance away
		if(GridUtility.GetWalkDistanceTo(player.position, enemy.position) < 4)
		{
			return false;
		}
		
		IVector2 destination = GetPlayerDestination(enemy);
		// GetPlayerDestination returns the player's own position when its search finds nothing, so
		// equality here means no usable cell.
		if(player.position.x == destination.x && player.position.y == destination.y)
		{
			return false;
		}
		
		LinkedList<IVector2> allyDestinations = GetAllyDestinations(destination);
		foreach(IVector2 thisPosition in allyDestinations)
		{
			if(thisPosition.x == -1 || thisPosition.y == -1)
			{
				return false;
			}
		}
		
		return true;
	}

	//non-inherited
	
	protected IVector2 GetPlayerDestination(Entity enemy)
	{
		IVector2 destination = Demon.player.position;
	
		int[] outRadii = {0, 87};
	
		foreach(int outRadius in outRadii)
		{
			LinkedList<IVector2> desiredLine = GridUtility.GetLineTo(Demon.player.position, enemy.position, outRadius);
			
			// Dropping the head of the line skips the player's own cell.
			desiredLine.RemoveFirst(); // The first point will never be valid.
							
			foreach(IVector2 thisPosition in desiredLine)
			{
				Cell thisCell = Demon.activeLevel.GetCell(thisPosition);
				if(thisCell != null && !thisCell.solid)
				{
					if(GridUtility.GetWalkDistanceTo(thisPosition, enemy.position) > 2)
					{
						continue;
					}
					else if(!thisCell.collision)
					{
						destination = thisPosition;
											
						if(GridUtility.GetWalkDistanceTo(thisPosition, enemy.position) == 1)
						{
							return destination;
						}
					}
					else
					{
						continue;
					}
				}
				else
				{
					break;
				}
			}
		}
		
		return destination;
	}
	
	/// <summary>
	/// Returns one cell per active ally, in actives order. An ally already within two walk steps of
	/// the player's destination keeps its own position. Others search lines toward the destination
	/// like GetPlayerDestination, but the destination itself is excluded, a line stops at a cell
	/// already in the result, and the default is (-1, -1) when nothing is found.
	/// </summary>
	protected LinkedList<IVector2> GetAllyDestinations(IVector2 playerDestination)
	{
		LinkedList<IVector2> returnValue = new LinkedList<IVector2>();
		
		int[] outRadii = {0, 87};
		
		foreach(Character thisActive in Demon.player.actives)
		{
			IVector2 destination = new IVector2(-1, -1);
			
			if(GridUtility.GetWalkDistanceTo(thisActive.position, playerDestination) <= 2)
			{
				destination = thisActive.position;
				returnValue.AddLast(destination);
				continue;
			}

			bool earlyEnd = false;
			
			foreach(int outRadius in outRadii)
			{
				LinkedList<IVector2> desiredLine = GridUtility.GetLineTo(thisActive.position, playerDestination, outRadius);
				
				desiredLine.RemoveFirst(); // The first point will never be valid.
				desiredLine.RemoveLast(); // The destination doesn't work.
				
				// A cell one step from the destination on the first line sets earlyEnd, so the
				// second radius is not searched.
				if(earlyEnd)
				{
					break;
				}
				
				foreach(IVector2 thisPosition in desiredLine)
				{
					Cell thisCell = Demon.activeLevel.GetCell(thisPosition);
					if(thisCell != null && !thisCell.solid)
					{
						// Stops this line at a cell that is already in the result list.
						if(returnValue.Contains(thisPosition))
						{
							break;
						}
						
						if(GridUtility.GetWalkDistanceTo(thisPosition, playerDestination) > 2)
						{
							continue;
						}
						else if(!thisCell.collision)
						{
							destination = thisPosition;
												
							if(GridUtility.GetWalkDistanceTo(thisPosition, playerDestination) == 1)
							{
								earlyEnd = true;
								break;
							}
						}
						else
						{
							continue;
						}
					}
					else
					{
						break;
					}
				}
			}
			
			returnValue.AddLast(destination);
		}
		
		return returnValue;
	}

	/// <summary>
	/// Option indexes follow the order of GetPlayerOptionsText; any other index does nothing.
	/// </summary>
	protected override void ProcessPlayerResponse(int selectedOption)
	{
		switch(selectedOption)
		{
			case 0:
			{
				ResolveMoveAlone();
				break;
			}
			case 1:
			{
				ResolveMoveGroup();
				break;
			}
			case 2:
			{
				ResolveViewMap();
				break;
			}
			case 3:
			{
				ResolveRefusal();
				break;
			}
		}
	}
	
	/// <summary>
	/// After a move, once the viewer is hidden and a TalkResult is on top, posts one prompt and
	/// waits for the player; MovementReviewComplete then shows the viewer again. This is skipped
	/// while viewing the map, which has its own wait.
	/// </summary>
	protected override void _Process_EnemyResponse()
	{	
		if(m_approachDemandState != ApproachDemandState.ViewingMap)
		{
			if(!m_demandViewer.isVisible)
			{
				if(Demon.TopResultIsOfType<TalkResult>() && !m_waitingForMovementReview)
				{
					m_waitingForMovementReview = true;
									
					MessageLog.AddMessageAndAcknowledge("Click anywhere, or press Enter, Escape, or Space when you have completed review of your new position.", MessageColor.Caution, false);
					
					WaitRequest.Initialize(MovementReviewComplete);
				}
			}
		}
	}
	
	// Non-inherited.
	
	protected void ResolveMoveAlone()
	{
		// Moves only the player, to m_newPositions.First. The vision update, cleanup and move
		// effect are queued as immediate results in that order.
		EntityMover thisVfx = CommonVfxSet.Get(CommonVfxId.NegotiationEntityMover) as EntityMover;
		thisVfx.position = Demon.player.position;
		thisVfx.LoadEntity(Demon.player, m_newPositions.First.Value);
		Demon.ImmediateResult(new UpdatePlayerVisionResult());
		Demon.ImmediateResult(new CleanUpResult());
		
		Demon.ImmediateResult(new ActivateVfxResult(thisVfx));
				
		// Ambush interest with two or more failures always gives the ambush line and no result.
		// Otherwise Random.Range(0, 2) returns 0 or 1, an even chance between Success and no
		// result.
		if(m_ambushInterest && m_failures >= 2)
		{
			m_responseType = DialogueType.ApproachDemandAgreeAmbush;
			m_demandResult = DemandResult.None;
		}
		else if(UnityEngine.Random.Range(0, 2) >= 1)
		{
			m_responseType = DialogueType.ApproachDemandAgreeSuccess;
			m_demandResult = DemandResult.Success;
		}
		else
		{
			m_responseType = DialogueType.ApproachDemandAgreeMeh;
			m_demandResult = DemandResult.None;
		}
		
		m_demandViewer.Hide();
		
		SetDemandState(Demand.DemandState.EnemyResponse);
	}
	
	/// <summary>
	/// Falls back to ResolveMoveAlone when the player has no actives, or when no eligible ally
	/// would change position. Otherwise it moves the eligible allies and the player, then rolls
	/// whether the enemy is angered.
	/// </summary>
	protected void ResolveMoveGroup()
	{
		if(Demon.player.activeCount <= 0)
		{
			ResolveMoveAlone();
			return;
		}
		
		bool anyAllyMoved = false;
		
		List<IVector2> trackedDestinations = new List<IVector2>(m_newPositions);
		int index = 0;
		// index is raised before use, so the first active is compared with entry 1, which skips
		// the player's entry 0. Allies that are disabled, under a Mind enchantment or without an
		// enchantable are not counted as movers.
		foreach(Character active in Demon.player.actives)
		{
			index += 1;
			
			if(active.enchantable == null || active.enchantable.AnyDisablingEnchantment() || active.enchantable.AnyEnchantmentOfType(ResistanceType.Mind))
			{
				continue;
			}
			
			if(trackedDestinations.Count <= index)
			{
				break;
			}
			
			if(active.position.x == trackedDestinations[index].x && active.position.y == trackedDestinations[index].y)
			{
				continue;
			}
			
			anyAllyMoved = true;
			break;
		}
		
		if(!anyAllyMoved)
		{
			ResolveMoveAlone();
			return;
		}
		
		Demon.ImmediateResult(new UpdatePlayerVisionResult());
		Demon.ImmediateResult(new CleanUpResult());
	
		// Walking the actives in reverse pairs each one with m_newPositions.Last, because ally
		// cells follow the player's in forward order. Every active removes one entry, even when
		// skipped or given (-1, -1), so afterwards only the player's destination remains.
		List<Character> actives = new List<Character>(Demon.player.actives);
		actives.Reverse();
		
		foreach(Entity active in actives)
		{
			if(active.enchantable == null || active.enchantable.AnyDisablingEnchantment() || active.enchantable.AnyEnchantmentOfType(ResistanceType.Mind))
			{
				// Nothing.
			}
			else if(m_newPositions.Last.Value.x != -1 && m_newPositions.Last.Value.y != -1)
			{
				EntityMover thisVfx = CommonVfxSet.Get(CommonVfxId.NegotiationEntityMover) as EntityMover;
				thisVfx.position = active.position;
				thisVfx.LoadEntity(active, m_newPositions.Last.Value);
			
				Demon.ImmediateResult(new ActivateVfxResult(thisVfx));
			}
						
			m_newPositions.RemoveLast();
		}
		
		EntityMover vfx = CommonVfxSet.Get(CommonVfxId.NegotiationEntityMover) as EntityMover;
		vfx.position = Demon.player.position;
		vfx.LoadEntity(Demon.player, m_newPositions.Last.Value);
				
		Demon.ImmediateResult(new ActivateVfxResult(vfx));
				
		// Ambush interest with at least two failures makes the group approach a Failure, after the
		// moves were already queued.
		if(m_ambushInterest && m_failures >= 2)
		{
			m_demandViewer.Hide();
	
			// It's an ambush, so cancel.
			m_responseType = DialogueType.ApproachDemandGroupAmbush;
			m_demandResult = DemandResult.Failure;
			
			SetDemandState(Demand.DemandState.EnemyResponse);
			return;
		}
		
		// Each counted player ally adds 25, each enemy ally subtracts 25, and each observed ally
		// death adds 15. Two player allies, no enemy allies and one death give 65. Random.Range(1,
		// 101) yields 1 to 100, so the enemy is angered on 65 of 100 rolls; a total of zero or
		// less never angers it.
		int chanceAngered = 0;
		chanceAngered += 25 * m_visiblePlayerAllies;
		chanceAngered -= 25 * m_visibleEnemyAllies;
		chanceAngered += 15 * m_allyDeathsObserved;
	
		if(UnityEngine.Random.Range(1, 101) <= chanceAngered)
		{
			// Enemy is angry we've moved
		
			int chanceScared = 25;
			// The fear chance starts at 25, adds 25 at 40% health or less, adds 25 for a full
			// pacifist, and subtracts 10 per observed death; low health with one death gives 40.
			// Every branch here gives no result, and only the dialogue differs.
			if(m_enemy.damageable != null && m_enemy.damageable.basePercentHealth <= 40)
			{
				chanceScared += 25;
			}
			if(m_enemy.abilitySet != null && m_enemy.abilitySet.isFullPacifist)
			{
				chanceScared += 25;
			}
			chanceScared -= 10 * m_allyDeathsObserved;
		
			if(UnityEngine.Random.Range(1, 101) <= chanceScared)
			{
				// ...And also scared.
		
				m_responseType = DialogueType.ApproachDemandGroupFear;
				m_demandResult = DemandResult.None;
			}
			else
			{
				m_responseType = DialogueType.ApproachDemandGroupAnger;
				m_demandResult = DemandResult.None;
			}
		}
		else
		{
			// Enemy did not take note of us moving
		
			m_responseType = DialogueType.ApproachDemandGroupOkay;
			m_demandResult = DemandResult.None;
		}
		
		m_demandViewer.Hide();
		
		SetDemandState(Demand.DemandState.EnemyResponse);
	}
	
	/// <summary>
	/// Hides the viewer while the player looks around; WaitComplete then reopens the same options,
	/// so this choice leaves the outcome unchanged.
	/// </summary>
	protected void ResolveViewMap()
	{
		SetApproachDemandState(ApproachDemandState.ViewingMap);
	}
	
	protected void ResolveRefusal()
	{
		// Uses the same ambush check as the agree paths. Otherwise an even roll decides whether
		// the refusal is accepted with no result or rejected as a Failure.
		if(m_ambushInterest && m_failures >= 2)
		{
			m_responseType = DialogueType.ApproachDemandRefusalWantsAmbush;
			m_demandResult = DemandResult.Failure;
		}
		else if(UnityEngine.Random.Range(0, 2) >= 1)
		{
			m_responseType = DialogueType.ApproachDemandRefusalAccepted;
			m_demandResult = DemandResult.None;
		}
		else
		{
			m_responseType = DialogueType.ApproachDemandRefusalRejected;
			m_demandResult = DemandResult.Failure;
		}
		
		SetDemandState(Demand.DemandState.EnemyResponse);
	}
	
	/// <summary>
	/// Runs when map viewing ends, returning to Normal and waiting for another choice.
	/// </summary>
	protected void WaitComplete()
	{
		m_demandViewer.Show();
		
		SetApproachDemandState(ApproachDemandState.Normal);
		SetDemandState(DemandState.AwaitingPlayerResponse);
	}
	
	/// <summary>
	/// Clearing the flag lets a later review prompt be posted again.
	/// </summary>
	protected void MovementReviewComplete()
	{
		m_waitingForMovementReview = false;
		m_demandViewer.Show();
	}

	protected void SetApproachDemandState(ApproachDemandState newState)
	{
		m_approachDemandState = newState;
		
		switch(m_approachDemandState)
		{
			case ApproachDemandState.Normal:
			{
				// Nothing happens.
				break;
			}
			case ApproachDemandState.ViewingMap:
			{
				m_demandViewer.Hide();
				
				MessageLog.AddMessageAndAcknowledge("Click anywhere, or press Enter, Escape, or Space to return to negotiations.", MessageColor.Tutorial, false);
				
				WaitRequest.Initialize(WaitComplete);
				break;
			}
		}
	}
}
