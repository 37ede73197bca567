/*
 * Offers the source a chance to copy one learned ability from a defeated target. Process steps
 * through a state machine, and SetStealAbilityResultState sets up the UI for each state it enters.
 * Yes or No answers arrive through ProcessConfirmationResult, which a ConfirmationRequest calls
 * back. Answering No to either confirmation returns to ability selection, so the player loops
 * until they confirm a choice or confirm declining.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class StealAbilityResult : Result
{
	protected Entity m_source;
	protected Entity m_target;

	protected AbilitySelectRequest m_abilitySelectRequest;
    protected ConfirmationRequest m_confirmationRequest;

    /// <summary>
    /// Starts at None, the enum default, because the constructor does not set it.
    /// </summary>
    protected StealAbilityResultState m_stealAbilityResultState;
    protected enum StealAbilityResultState
    {
        None,
        SelectAbility,
        LearnAbilityConfirmation,
        DeclineConfirmation,
        Complete
    }

    /// <summary>
    /// Chosen in SelectAbility, confirmed in LearnAbilityConfirmation, and cleared each time
    /// selection is entered.
    /// </summary>
    protected Ability m_stolenAbility;

    protected Tooltip m_tooltip;

    public StealAbilityResult(Entity source, Entity target)
	{
		m_source = source;
		m_target = target;
	}

	public override bool forceNextFrame
	{
		get { return false; }
	}

	public override bool heavy
	{
		get { return false; }
	}

	public override bool requiresPlayerInput
	{
		get { return true; }
	}

	/// <summary>
	/// None and SelectAbility always keep the result active. The confirmation states finish only
	/// once the callback has moved the state to Complete.
	/// </summary>
	public override bool Process()
	{
        switch (m_stealAbilityResultState)
        {
            case StealAbilityResultState.None: Process_None(); return false;
            case StealAbilityResultState.SelectAbility: Process_SelectAbility(); return false;
            case StealAbilityResultState.LearnAbilityConfirmation: Process_LearnAbilityConfirmation(); return (m_stealAbilityResultState == StealAbilityResultState.Complete);
            case StealAbilityResultState.DeclineConfirmation: Process_DeclineConfirmation(); return (m_stealAbilityResultState == StealAbilityResultState.Complete);
            case StealAbilityResultState.Complete: Process_Complete(); return true;
        }
		return true;
    }

    /// <summary>
    /// Yes on the learn prompt immediately runs a GiveAbilityResult and completes. Yes on the
    /// decline prompt completes with no ability. No on either prompt goes back to selection.
    /// </summary>
    public void ProcessConfirmationResult(bool confirmed)
    {
        switch (m_stealAbilityResultState)
        {
            case StealAbilityResultState.LearnAbilityConfirmation:
                if (confirmed == true)
                {
                    Demon.ImmediateResult(new GiveAbilityResult(m_target, m_source, m_stolenAbility, true));
                    SetStealAbilityResultState(StealAbilityResultState.Complete);
                }
                else
                {
                    SetStealAbilityResultState(StealAbilityResultState.SelectAbility);
                }
                break;
            case StealAbilityResultState.DeclineConfirmation:
                if (confirmed == true)
                {
                    SetStealAbilityResultState(StealAbilityResultState.Complete);
                }
                else
                {
                    SetStealAbilityResultState(StealAbilityResultState.SelectAbility);
                }
                break;
        }
    }

    protected void Process_None()
    {
        // The Tooltip is looked up once here and reused by Process_LearnAbilityConfirmation.
        m_tooltip = GameObject.FindObjectOfType(typeof(Tooltip)) as Tooltip;

        // If either side has no ability set there is nothing to offer, and the result completes at
        // once.
        if (m_source.abilitySet != null && m_target.abilitySet != null)
        {
            SetStealAbilityResultState(StealAbilityResultState.SelectAbility);
        }
        else
        {
            SetStealAbilityResultState(StealAbilityResultState.Complete);
        }
    }

    protected void Process_SelectAbility()
    {
        m_abilitySelectRequest.UpdateDisplay();

        if (m_abilitySelectRequest.ProcessFrame() == true)
        {
            // A listingSelected of -1 is treated as declining and leads to the decline prompt.
            if (m_abilitySelectRequest.listingSelected == -1)
            {
                SetStealAbilityResultState(StealAbilityResultState.DeclineConfirmation);
                return;
            }

            // The listing index is shifted by one before lookup, so listing 0 requests
            // GetAbility(1).
            m_stolenAbility = m_target.abilitySet.GetAbility(m_abilitySelectRequest.listingSelected + 1);
            SetStealAbilityResultState(StealAbilityResultState.LearnAbilityConfirmation);
        }
    }

    protected void Process_LearnAbilityConfirmation()
    {
        // The tooltip is refreshed only while hidden or already showing the stolen ability, so it
        // does not replace a tooltip showing another ability.
        if (m_tooltip.visible == false || m_tooltip.ability == m_stolenAbility)
        {
            m_tooltip.UpdateWithAbility(m_source.abilitySet, m_stolenAbility);
        }
    }

    protected void Process_DeclineConfirmation()
    {
    }

    protected void Process_Complete()
    {
    }

    /// <summary>
    /// Entering a state also sets up that state's UI, so this must be used instead of assigning the
    /// field directly.
    /// </summary>
    protected void SetStealAbilityResultState(StealAbilityResultState newState)
    {
        m_stealAbilityResultState = newState;

        switch (newState)
        {
            case StealAbilityResultState.SelectAbility:
                m_stolenAbility = null;
                if (m_abilitySelectRequest == null)
                {
                    m_abilitySelectRequest = GameObject.FindObjectOfType(typeof(AbilitySelectRequest)) as AbilitySelectRequest;
                }
                // Re-entered after every No, so the acknowledged message repeats each time
                // selection restarts.
                MessageLog.AddMessageAndAcknowledge("You have defeated a hero, and may gain one of their abilities.", MessageColor.VeryGood);
                m_abilitySelectRequest.Initialize(m_source.abilitySet, m_target.abilitySet.GetAllLearnedAbilities(), "Gain which ability?", AbilitySelectRequestType.CopyAbility, m_source.abilitySet.GetAllLearnedAbilities());
                break;
            case StealAbilityResultState.LearnAbilityConfirmation:
                // A new confirmation prompt is instantiated on each entry, and
                // ProcessConfirmationResult is passed as its callback.
                GameObject preFab = (GameObject)GameObject.Instantiate(Resources.Load("Prefabs/UI/Components/ConfirmationRequest"));
                m_confirmationRequest = preFab.GetComponent<ConfirmationRequest>();
                m_confirmationRequest.Initialize("Learn " + m_stolenAbility.name + "? (Y or N)", MessageColor.Caution, true, ProcessConfirmationResult);
                break;
            case StealAbilityResultState.DeclineConfirmation:
                preFab = (GameObject)GameObject.Instantiate(Resources.Load("Prefabs/UI/Components/ConfirmationRequest"));
                m_confirmationRequest = preFab.GetComponent<ConfirmationRequest>();
                m_confirmationRequest.Initialize("Are you sure you don't wish to gain an ability? (Y or N)", MessageColor.Warning, true, ProcessConfirmationResult);
                break;
        }
    }
}
