/*
 * Runs a negotiation in which an enemy asks the player to copy one of the player's stable demons'
 * abilities onto it for a currency cost. _IsValid and _Initialize both call GetDesiredAbilities,
 * which lists learned stable abilities that the enemy lacks, that match m_desiredTypes and that
 * were not refused earlier; _Initialize then picks one at random. Agreeing, outright or on
 * condition that the enemy joins, opens a Y/N ConfirmationRequest whose answer returns through
 * ProcessConfirmationResult. A refusal records the ability in the history strings so it is not
 * asked for again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[AddComponentMenu("Entity/Components/Demand/Copy Ability Demand")]
public class CopyAbilityDemand : Demand
{
	protected enum CopyAbilityDemandState
	{
		Normal,
		CopyConfirmation
	}
	
	// Permanently set this as false for CopyAbilityDemand.
	protected override bool isUniqueType
	{
		get
		{
			return false;
		}
	}
	
	protected int m_abilityCopyCost = 0;
	protected ConfirmationRequest m_confirmationRequest;
	protected bool m_conditionalAgreement = false;
	protected CopyAbilityDemandState m_copyAbilityDemandState = CopyAbilityDemandState.Normal;
	/// <summary>
	/// Only abilities whose resistance type is in this list can be requested; an empty list leaves
	/// nothing to ask for, so _IsValid fails.
	/// </summary>
	public List<ResistanceType> m_desiredTypes = new List<ResistanceType>();
	protected Ability m_targetAbility;
	
	// The specific demon in the team that knows the target ability.
	protected Character m_sourceDemon;
	
	/// <summary>
	/// Prefix of history entries that mark an ability as refused; the ability name follows it.
	/// </summary>
	protected string baseNoAbilityCopyTag
	{
		get
		{
			return "NoAbilityCopy: ";
		}
	}
	
	protected DialogueType m_responseType = DialogueType.CopyAbilityDemand;

	public CopyAbilityDemand()
	{
		
	}

	//overridable section

	protected override string GetEnemyDemandText()
	{
		string[] arguments = {m_targetAbility.name};
	
		return m_enemy.personality.GetDialogueString(DialogueType.CopyAbilityDemand, arguments);
	}
	
	protected override string GetEnemyResponseText()
	{
		string[] arguments = {m_targetAbility.name};
	
		return m_enemy.personality.GetDialogueString(m_responseType, arguments);
	}
	
	protected override List<string> GetPlayerOptionsText()
	{
		List<string> returnStrings = new List<string>();
		returnStrings.Add("Agree (Cost: " + m_abilityCopyCost + " C.)");
		returnStrings.Add("Agree, but only if it will join you now.");
		returnStrings.Add("Refuse.");
		return returnStrings;
	}
	
	//non-inherited
	
	protected List<Ability> GetDesiredAbilities(Entity enemy)
	{
		if(enemy.abilitySet == null)
		{
			return new List<Ability>();
		}
	
		List<Ability> returnValue = new List<Ability>();
		
		List<Character> stable = new List<Character>(Demon.player.stable);
		
		// An ability known by several stable demons is added once per demon, which raises its
		// weight in the random pick in _Initialize.
		foreach(Character demon in stable)
		{
			if(demon.abilitySet == null)
			{
				continue;
			}
			
			List<Ability> playerDemonAbilities = demon.abilitySet.GetAllLearnedAbilities();
			
			foreach(Ability thisAbility in playerDemonAbilities)
			{
				if(enemy.abilitySet.Contains(thisAbility))
				{
					continue;
				}
				// m_historyStrings must already be set; _IsValid assigns it before calling this
				// method.
				if(m_historyStrings.Contains(baseNoAbilityCopyTag + thisAbility.name))
				{
					continue;
				}
				
				if(m_desiredTypes.Contains(thisAbility.resistanceType))
				{
					returnValue.Add(thisAbility);
				}
			}
		}
		
		return returnValue;
	}
	
	protected override void _Initialize()
	{
		m_copyAbilityDemandState = CopyAbilityDemandState.Normal;
		m_conditionalAgreement = false;
		
		m_targetAbility = null;
		m_sourceDemon = null;
		
		//check verification in validation
		List<Ability> allDesiredAbilities = GetDesiredAbilities(m_enemy);
			
		
		if(allDesiredAbilities.Count > 0)
		{
			m_targetAbility = allDesiredAbilities[UnityEngine.Random.Range(0, allDesiredAbilities.Count)];
		}
		
		
		if(m_enemy.abilitySet != null)
		{
			// Without an ability set, the cost falls back to 100.
			m_abilityCopyCost = m_enemy.abilitySet.copyAbilityCost;
		}
		else
		{
			m_abilityCopyCost = 100;
		}
	}
	
	/// <summary>
	/// Requires a free ability slot, enough currency for the copy cost, and at least one ability to
	/// ask for.
	/// </summary>
	protected override bool _IsValid(Player player, Entity enemy, LinkedList<string> historyStrings)
	{
		if(enemy.abilitySet == null || enemy.abilitySet.abilitySlots - enemy.abilitySet.abilityCount <= 0)
		{
			return false;
		}
		
		if(Demon.player.currency < enemy.abilitySet.copyAbilityCost)
		{
			return false;
		}
			
		// Assigned before GetDesiredAbilities runs, because that method filters against
		// m_historyStrings.
		m_historyStrings = historyStrings;
	
		List<Ability> allDesiredAbilities = GetDesiredAbilities(enemy);
	
		if(allDesiredAbilities.Count > 0)
		{
			return true;
		}
		
		return false;
	}
	
	protected override void ProcessPlayerResponse(int selectedOption)
	{
		switch(selectedOption)
		{
			case 0:
			{
				ResolveCopyAbility();
				break;
			}
			case 1:
			{
				ResolveCopyAbilityIfJoin();
				break;
			}
			case 2:
			{
				ResolveRefusal();
				break;
			}
		}
	}
	
	/// <summary>
	/// After the response, brings the viewer back once a TalkResult is on top.
	/// </summary>
	protected override void _Process_EnemyResponse()
	{
		// Make dialogue viewer for results visible again if it's not already.	
		if(!m_demandViewer.isVisible)
		{
			if(Demon.TopResultIsOfType<TalkResult>())
			{
				m_demandViewer.Show();
			}
		}
	}
	
	// Non-inherited.
	
	protected void ProcessConfirmationResult(bool confirmed)
	{
		// m_conditionalAgreement was set by whichever option opened the confirmation. A declined
		// answer reopens the dialogue and its options.
		if(confirmed)
		{	
			if(!m_conditionalAgreement)
			{
				ResolveAgreementConfirmation();
			}
			else
			{
				ResolveConditionalAgreementConfirmation();
			}
		}
		else
		{
			// In this case, "cancel negotiations" is allowable re: player clicking on things.
			
			m_demandViewer.Show();
			
			SetCopyAbilityDemandState(CopyAbilityDemandState.Normal);
			SetDemandState(DemandState.AwaitingPlayerResponse);
		}
	}
	
	public void ResolveCopyAbility()
	{
		m_conditionalAgreement = false;
		SetCopyAbilityDemandState(CopyAbilityDemandState.CopyConfirmation);
	}
	
	public void ResolveCopyAbilityIfJoin()
	{
		m_conditionalAgreement = true;
		SetCopyAbilityDemandState(CopyAbilityDemandState.CopyConfirmation);
	}
	
	public void ResolveRefusal()
	{
		if(UnityEngine.Random.Range(0, 2) >= 1)
		{
			m_demandResult = DemandResult.None;
			m_responseType = DialogueType.CopyAbilityDemandRefuse;
		}
		else
		{
			m_demandResult = DemandResult.Failure;
			m_responseType = DialogueType.CopyAbilityDemandRefuseAngry;
		}
		
		// The tag makes GetDesiredAbilities drop this ability in later demands that share the same
		// history.
		m_historyStrings.AddLast(baseNoAbilityCopyTag + m_targetAbility.name);
		
		SetDemandState(DemandState.EnemyResponse);
	}
	
	public void ResolveAgreementConfirmation()
	{
		// Copies from the stable demon found when the confirmation opened, then charges the cost.
		Demon.ImmediateResult(new GiveAbilityResult(m_sourceDemon, m_enemy, m_targetAbility, true));
		Demon.player.currency -= m_abilityCopyCost;
		m_demandResult = DemandResult.Success;
		m_responseType = DialogueType.CopyAbilityDemandAgree;
		
		SetDemandState(DemandState.EnemyResponse);
	}
	
	public void ResolveConditionalAgreementConfirmation()
	{
		// The success chance is 25 percent per point of 5 minus needed successes minus failures.
		// Two needed successes and one failure give 2, or 50 percent; a value of 0 or less never
		// succeeds, and 4 or more always does.
		int rollTarget = 5;
		rollTarget -= m_neededSuccesses;
		rollTarget -= m_failures;
		
		if(UnityEngine.Random.Range(1, 101) <= rollTarget * 25)
		{
			Demon.ImmediateResult(new GiveAbilityResult(m_sourceDemon, m_enemy, m_targetAbility, true));
			Demon.player.currency -= m_abilityCopyCost;
			m_demandResult =  DemandResult.TotalSuccess;
			m_responseType = DialogueType.CopyAbilityDemandDealAccept; 
			
			SetDemandState(DemandState.EnemyResponse);
		}
		else
		{
			m_demandResult =  DemandResult.Failure;
			m_responseType = DialogueType.CopyAbilityDemandDealReject; 
			
			SetDemandState(DemandState.EnemyResponse);
		}
	}
	
	protected void SetCopyAbilityDemandState(CopyAbilityDemandState newState)
	{
		m_copyAbilityDemandState = newState;
		
		switch(m_copyAbilityDemandState)
		{
			case CopyAbilityDemandState.Normal:
			{
				// Nothing happens.
				break;
			}
			// Hides the dialogue and takes the first stable demon whose ability set contains the
			// target as the source for GiveAbilityResult. It then spawns the ConfirmationRequest
			// prefab with ProcessConfirmationResult as its callback.
			case CopyAbilityDemandState.CopyConfirmation:
			{
				m_demandViewer.Hide();
	
				m_sourceDemon = null;
			
				//should already be validated
				foreach(Character demon in Demon.player.stable)
				{
					if(demon.abilitySet != null && demon.abilitySet.Contains(m_targetAbility))
					{
						//should already be validated
						m_sourceDemon = demon;
						break;
					}
				}
			
				GameObject confirmationRequestGameObject = GameObject.Instantiate(Resources.Load("Prefabs/UI/Components/ConfirmationRequest")) as GameObject;		
				m_confirmationRequest = confirmationRequestGameObject.GetComponent<ConfirmationRequest>();
				m_confirmationRequest.Initialize("Copy " + m_targetAbility.name + " to the enemy for " + m_abilityCopyCost + " C? (Y or N)", MessageColor.Caution, true, ProcessConfirmationResult);
				break;
			}
		}
	}
}
