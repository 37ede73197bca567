/*
 * Runs a menu-driven state machine that lets the player copy learned abilities from one stable
 * member to party members for currency. Each Process call handles the current state.
 * SetCopyAbilityResultState both records a new state and builds the UI that state needs, so
 * transitions should go through it. Selection states advance by polling their request objects each
 * frame, while confirmation states wait for the ConfirmationRequest to call
 * ProcessConfirmationResult. After a paid copy the flow returns to target selection, so several
 * copies can be made before the player cancels out to Complete.
 */
using System.Collections.Generic;
using UnityEngine;

public class CopyAbilityResult : Result
{
	/// <summary>
	/// The yes/no query and both confirmation states are left only through the
	/// ProcessConfirmationResult callback; the two select states are left by polling in Process;
	/// PostCopyAbilityPause lasts exactly one Process call.
	/// </summary>
	protected enum CopyAbilityResultState
	{
		None,
		CopyAbilityQuery,
		CopyAbilityDemonSelect,
		CopyAbilityAbilitySelect,
		CopyAbilityConfirmation,
		CopyAbilityNoSlotsConfirmation,
		PostCopyAbilityPause,
		Complete
	}

	/// <summary>
	/// When true, a yes/no query is shown at the start and again whenever target selection is
	/// cancelled, instead of target selection simply ending the flow.
	/// </summary>
	protected bool m_lastChance;

	protected Summoner m_source;

	/// <summary>
	/// Index into m_source.stable of the character whose abilities are copied; it is resolved in
	/// Process_None.
	/// </summary>
	protected int m_slotNumber = -1;

	protected AbilitySelectRequest m_abilitySelectRequest;

	protected CharacterSelectRequest m_characterSelectRequest;

	protected ConfirmationRequest m_confirmationRequest;

	/// <summary>
	/// Found in the scene on the first Process call and redrawn each frame while a confirmation
	/// prompt is open.
	/// </summary>
	protected Tooltip m_tooltip;

	protected Character m_sourceCharacter;

	protected CopyAbilityResultState m_copyAbilityResultState;

	protected Ability m_copiedAbility;

	protected Character m_targetCharacter;

	/// <summary>
	/// Chooses the wording of the opening query, naming the source character while true.
	/// </summary>
	protected bool m_firstCopy = true;

	public override bool forceNextFrame => false;

	public override bool heavy => false;

	public override bool requiresPlayerInput => true;

	public CopyAbilityResult(Summoner source, int slotNumber, bool lastChance)
	{
		m_source = source;
		m_slotNumber = slotNumber;
		m_lastChance = lastChance;
	}

	/// <summary>
	/// Returns true only once the state has reached Complete. A state entered during this call is
	/// set up at once but is polled from the next call on, except that Complete is reported
	/// immediately.
	/// </summary>
	public override bool Process()
	{
		switch (m_copyAbilityResultState)
		{
		case CopyAbilityResultState.None:
			Process_None();
			if (m_copyAbilityResultState == CopyAbilityResultState.Complete)
			{
				return true;
			}
			break;
		case CopyAbilityResultState.CopyAbilityQuery:
			Process_CopyAbilityQuery();
			if (m_copyAbilityResultState == CopyAbilityResultState.Complete)
			{
				return true;
			}
			break;
		case CopyAbilityResultState.CopyAbilityDemonSelect:
			Process_CopyAbilityDemonSelect();
			if (m_copyAbilityResultState == CopyAbilityResultState.Complete)
			{
				return true;
			}
			break;
		case CopyAbilityResultState.CopyAbilityAbilitySelect:
			Process_CopyAbilityAbilitySelect();
			break;
		case CopyAbilityResultState.CopyAbilityConfirmation:
			Process_CopyAbilityConfirmation();
			if (m_copyAbilityResultState == CopyAbilityResultState.Complete)
			{
				return true;
			}
			break;
		case CopyAbilityResultState.CopyAbilityNoSlotsConfirmation:
			Process_CopyAbilityNoSlotsConfirmation();
			if (m_copyAbilityResultState == CopyAbilityResultState.Complete)
			{
				return true;
			}
			break;
		case CopyAbilityResultState.PostCopyAbilityPause:
			Process_PostCopyAbilityPause();
			if (m_copyAbilityResultState == CopyAbilityResultState.Complete)
			{
				return true;
			}
			break;
		case CopyAbilityResultState.Complete:
			Process_Complete();
			return true;
		}
		return false;
	}

	/// <summary>
	/// Callback passed to every ConfirmationRequest; what "confirmed" means depends on the state
	/// the prompt was opened in, and states without a case here ignore the answer.
	/// </summary>
	public void ProcessConfirmationResult(bool confirmed)
	{
		switch (m_copyAbilityResultState)
		{
		case CopyAbilityResultState.CopyAbilityQuery:
			if (confirmed)
			{
				SetCopyAbilityResultState(CopyAbilityResultState.CopyAbilityDemonSelect);
			}
			else
			{
				if (!m_lastChance)
				{
					if (m_firstCopy)
					{
						MessageLog.AddMessageAndAcknowledge("Nevermind then.", MessageColor.Normal, forceMorePrompt: false);
					}
					else
					{
						MessageLog.AddMessageAndAcknowledge("Alright.", MessageColor.Normal, forceMorePrompt: false);
					}
				}
				SetCopyAbilityResultState(CopyAbilityResultState.Complete);
			}
			break;
		case CopyAbilityResultState.CopyAbilityConfirmation:
			if (confirmed)
			{
				// Free slots are slots minus learned abilities. For example, 4 slots and 3
				// abilities leave 1, so the ability is given at once; 4 and 4 leave 0, so the
				// player is first warned that an ability must be deleted.
				if (m_targetCharacter.abilitySet.abilitySlots - m_targetCharacter.abilitySet.abilityCount > 0)
				{
					// The ability is granted through an immediate GiveAbilityResult flagged as
					// already confirmed, before the currency is taken.
					Demon.ImmediateResult(new GiveAbilityResult(m_sourceCharacter, m_targetCharacter, m_copiedAbility, preConfirmed: true));
					// The cost is read from the target's ability set, so it can differ between
					// targets; the target selection already disabled those that cost more than the
					// player's currency.
					m_source.currency -= m_targetCharacter.abilitySet.copyAbilityCost;
					SetCopyAbilityResultState(CopyAbilityResultState.PostCopyAbilityPause);
				}
				else
				{
					SetCopyAbilityResultState(CopyAbilityResultState.CopyAbilityNoSlotsConfirmation);
				}
			}
			else
			{
				// Declining returns to the ability list for the same target rather than ending the
				// flow.
				SetCopyAbilityResultState(CopyAbilityResultState.CopyAbilityAbilitySelect);
			}
			break;
		case CopyAbilityResultState.CopyAbilityNoSlotsConfirmation:
			if (confirmed)
			{
				Demon.ImmediateResult(new GiveAbilityResult(m_sourceCharacter, m_targetCharacter, m_copiedAbility, preConfirmed: true));
				// Charged the same cost as when a slot is free.
				m_source.currency -= m_targetCharacter.abilitySet.copyAbilityCost;
				SetCopyAbilityResultState(CopyAbilityResultState.PostCopyAbilityPause);
			}
			else
			{
				SetCopyAbilityResultState(CopyAbilityResultState.CopyAbilityAbilitySelect);
			}
			break;
		}
	}

	protected void Process_None()
	{
		// Finds the scene tooltip and resolves the source character; a source with no ability set
		// or no learned abilities ends the flow before any UI opens.
		m_tooltip = (Tooltip)Object.FindObjectOfType(typeof(Tooltip));
		m_sourceCharacter = m_source.stable[m_slotNumber];
		if (m_sourceCharacter.abilitySet == null || m_sourceCharacter.abilitySet.GetAllLearnedAbilities().Count <= 0)
		{
			SetCopyAbilityResultState(CopyAbilityResultState.Complete);
		}
		else if (m_lastChance)
		{
			SetCopyAbilityResultState(CopyAbilityResultState.CopyAbilityQuery);
		}
		else
		{
			SetCopyAbilityResultState(CopyAbilityResultState.CopyAbilityDemonSelect);
		}
	}

	protected void Process_CopyAbilityQuery()
	{
	}

	protected void Process_CopyAbilityDemonSelect()
	{
		m_characterSelectRequest.UpdateDisplay();
		if (!m_characterSelectRequest.ProcessFrame())
		{
			return;
		}
		// A listingSelected of -1 means the list was cancelled. In last-chance mode that returns
		// to the yes/no query; otherwise the flow ends and the player controller is told to resume
		// copy-ability.
		if (m_characterSelectRequest.listingSelected == -1)
		{
			if (m_lastChance)
			{
				SetCopyAbilityResultState(CopyAbilityResultState.CopyAbilityQuery);
			}
			else
			{
				SetCopyAbilityResultState(CopyAbilityResultState.Complete);
				if (!m_lastChance && Demon.player.playerController != null)
				{
					Demon.player.playerController.SetToResumeCopyAbility();
				}
			}
		}
		else
		{
			// The chosen row is used as an index into m_source.entireParty.
			m_targetCharacter = m_source.entireParty[m_characterSelectRequest.listingSelected];
			SetCopyAbilityResultState(CopyAbilityResultState.CopyAbilityAbilitySelect);
		}
	}

	protected void Process_CopyAbilityAbilitySelect()
	{
		m_abilitySelectRequest.UpdateDisplay();
		if (!m_abilitySelectRequest.ProcessFrame())
		{
			return;
		}
		// Cancelling the ability list goes back to choosing a target, which also clears
		// m_targetCharacter.
		if (m_abilitySelectRequest.listingSelected == -1)
		{
			SetCopyAbilityResultState(CopyAbilityResultState.CopyAbilityDemonSelect);
			return;
		}
		// Listing rows are zero-based, while GetAbility is called with the row plus one, so row 0
		// fetches ability 1.
		m_copiedAbility = m_sourceCharacter.abilitySet.GetAbility(m_abilitySelectRequest.listingSelected + 1);
		SetCopyAbilityResultState(CopyAbilityResultState.CopyAbilityConfirmation);
	}

	protected void Process_CopyAbilityConfirmation()
	{
		// The tooltip is redrawn only when it is hidden or already showing the copied ability,
		// using the target's ability set, so a tooltip showing another ability is left alone.
		if (!m_tooltip.visible || m_tooltip.ability == m_copiedAbility)
		{
			m_tooltip.UpdateWithAbility(m_targetCharacter.abilitySet, m_copiedAbility);
		}
	}

	protected void Process_CopyAbilityNoSlotsConfirmation()
	{
		if (!m_tooltip.visible || m_tooltip.ability == m_copiedAbility)
		{
			m_tooltip.UpdateWithAbility(m_targetCharacter.abilitySet, m_copiedAbility);
		}
	}

	protected void Process_PostCopyAbilityPause()
	{
		// Sends the flow straight back to target selection, rebuilding the character list for the
		// next copy.
		SetCopyAbilityResultState(CopyAbilityResultState.CopyAbilityDemonSelect);
	}

	protected void Process_Complete()
	{
	}

	/// <summary>
	/// Sets the state first, then builds that state's UI; states without a case need no setup. Each
	/// confirmation state gets a new ConfirmationRequest prefab instance, whereas the select
	/// requests are found in the scene once and reinitialized on every entry.
	/// </summary>
	protected void SetCopyAbilityResultState(CopyAbilityResultState newState)
	{
		m_copyAbilityResultState = newState;
		switch (newState)
		{
		case CopyAbilityResultState.CopyAbilityQuery:
			m_confirmationRequest = ((GameObject)Object.Instantiate((GameObject)Resources.Load("Prefabs/UI/Components/ConfirmationRequest"))).GetComponent<ConfirmationRequest>();
			if (m_firstCopy)
			{
				// allowEscapeCancel is false here, so the query must be answered with Y or N.
				m_confirmationRequest.Initialize("Have " + GrammarUtility.ResolveTargetName(m_source, m_sourceCharacter) + " copy abilities to other allies? (Y or N)", MessageColor.Caution, allowEscapeCancel: false, ProcessConfirmationResult);
			}
			else
			{
				m_confirmationRequest.Initialize("Continue copying abilities? (Y or N)", MessageColor.Caution, allowEscapeCancel: false, ProcessConfirmationResult);
			}
			break;
		case CopyAbilityResultState.CopyAbilityDemonSelect:
		{
			m_targetCharacter = null;
			if (m_characterSelectRequest == null)
			{
				m_characterSelectRequest = Object.FindObjectOfType(typeof(CharacterSelectRequest)) as CharacterSelectRequest;
			}
			// Pads the party list with nulls to stableSize + 1 entries. For example, stableSize 3
			// with 2 members adds two nulls, giving 4 rows.
			List<Character> list = Demon.player.entireParty;
			while (list.Count < Demon.player.stableSize + 1)
			{
				list.Add(null);
			}
			m_characterSelectRequest.Initialize(list, "Copy abilities to who?", CharacterSelectRequestType.AbilityTrainee, m_sourceCharacter.abilitySet.GetAllLearnedAbilities(), m_sourceCharacter);
			break;
		}
		case CopyAbilityResultState.CopyAbilityAbilitySelect:
			m_copiedAbility = null;
			if (m_abilitySelectRequest == null)
			{
				m_abilitySelectRequest = Object.FindObjectOfType(typeof(AbilitySelectRequest)) as AbilitySelectRequest;
			}
			// Offers the source's learned abilities and also passes the target's own learned
			// abilities to the request.
			m_abilitySelectRequest.Initialize(m_targetCharacter.abilitySet, m_sourceCharacter.abilitySet.GetAllLearnedAbilities(), "Copy what to " + GrammarUtility.ResolveTargetName(m_source, m_targetCharacter) + "?", AbilitySelectRequestType.CopyAbility, m_targetCharacter.abilitySet.GetAllLearnedAbilities());
			break;
		case CopyAbilityResultState.CopyAbilityConfirmation:
			m_confirmationRequest = ((GameObject)Object.Instantiate((GameObject)Resources.Load("Prefabs/UI/Components/ConfirmationRequest"))).GetComponent<ConfirmationRequest>();
			// The price shown is the target's copyAbilityCost, the same value deducted when the
			// copy goes through.
			m_confirmationRequest.Initialize("Copy " + m_copiedAbility.name + " to " + GrammarUtility.ResolveTargetName(m_source, m_targetCharacter) + " for " + m_targetCharacter.abilitySet.copyAbilityCost + " C? (Y or N)", MessageColor.Caution, allowEscapeCancel: true, ProcessConfirmationResult);
			break;
		case CopyAbilityResultState.CopyAbilityNoSlotsConfirmation:
			m_confirmationRequest = ((GameObject)Object.Instantiate((GameObject)Resources.Load("Prefabs/UI/Components/ConfirmationRequest"))).GetComponent<ConfirmationRequest>();
			// The warning is worded in the second person when the target is the Player; otherwise
			// it names the target.
			if (m_targetCharacter is Player)
			{
				m_confirmationRequest.Initialize("You will have to delete an ability to receive a new one. Continue? (Y or N)", MessageColor.Warning, allowEscapeCancel: true, ProcessConfirmationResult);
			}
			else
			{
				m_confirmationRequest.Initialize(GrammarUtility.Capitalize(GrammarUtility.ResolveTargetName(m_source, m_targetCharacter)) + " will have to delete an ability to receive a new one. Continue? (Y or N)", MessageColor.Warning, allowEscapeCancel: true, ProcessConfirmationResult);
			}
			break;
		}
	}
}
