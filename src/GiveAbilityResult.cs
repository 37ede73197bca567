/*
 * Offers a queue of abilities to a target one at a time, then forces deletions if the target ends
 * up holding more abilities than it has slots. Each ability is given directly when pre-confirmed,
 * or else after a Y/N ConfirmationRequest whose answer arrives through the
 * ProcessConfirmationResult callback. After the last ability, the state loops Deleting →
 * DeleteConfirmation until abilityCount is at most abilitySlots. SetGiveAbilityResultState builds
 * each state's UI on entry. Process polls the current state and reports completion, and
 * GiveAbility and the callback drive most of the transitions.
 */
using System.Collections.Generic;
using UnityEngine;

public class GiveAbilityResult : Result
{
    protected enum GiveAbilityResultState
    {
        None,
        Initial,
        Deleting,
        DeleteConfirmation,
        Complete
    }

    /// <summary>
    /// Acts as a queue: index 0 is the ability currently offered, and it is removed with
    /// RemoveAt(0) once given or declined.
    /// </summary>
    protected List<Ability> m_abilities = null;
    protected bool m_preConfirmed = false;
    protected Entity m_source = null;
    protected Entity m_target = null;
    protected AbilitySelectRequest m_abilitySelectRequest = null;
    protected ConfirmationRequest m_confirmationRequest = null;
    /// <summary>
    /// Slot index in the target's ability set. It is one more than the selector's listing index, so
    /// listing 0 maps to slot 1.
    /// </summary>
    protected int m_deleteAbilityTargetSlot = -1;
    protected Ability m_deleteAbilityTarget = null;

    protected GiveAbilityResultState m_giveAbilityResultState = GiveAbilityResultState.None;
    protected Tooltip m_tooltip = null;

    public GiveAbilityResult(Entity source, Entity target, Ability ability, bool preConfirmed)
    {
        m_abilities = new List<Ability>(1);
        m_abilities.Add(ability);
        m_preConfirmed = preConfirmed;
        m_source = source;
        m_target = target;
    }

    public GiveAbilityResult(Entity source, Entity target, List<Ability> abilities, bool preConfirmed)
    {
        // The list is copied, so the RemoveAt calls on the queue do not change the caller's list.
        m_abilities = new List<Ability>(abilities);
        m_preConfirmed = preConfirmed;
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
    /// Returns true in the same call whenever a None, Initial or DeleteConfirmation step reaches
    /// Complete. Deleting never completes directly, so it always returns false.
    /// </summary>
    public override bool Process()
    {
        switch (m_giveAbilityResultState)
        {
            case GiveAbilityResultState.None:
                Process_None();
                if (m_giveAbilityResultState == GiveAbilityResultState.Complete)
                {
                    return true;
                }
                return false;
            case GiveAbilityResultState.Initial:
                Process_Initial();
                if (m_giveAbilityResultState == GiveAbilityResultState.Complete)
                {
                    return true;
                }
                return false;
            case GiveAbilityResultState.Deleting:
                Process_Deleting();
                return false;
            case GiveAbilityResultState.DeleteConfirmation:
                Process_DeleteConfirmation();
                if (m_giveAbilityResultState == GiveAbilityResultState.Complete)
                {
                    return true;
                }
                return false;
            case GiveAbilityResultState.Complete:
                Process_Complete();
                return true;
        }
        return false;
    }

    /// <summary>
    /// Callback for both confirmation prompts. Answers arriving in any state other than Initial or
    /// DeleteConfirmation are ignored.
    /// </summary>
    public void ProcessConfirmationResult(bool confirmed)
    {
        switch (m_giveAbilityResultState)
        {
            case GiveAbilityResultState.Initial:
                if (confirmed == true)
                {
                    GiveAbility();
                }
                else
                {
                    // A refusal drops only the current ability, and the next one is offered or
                    // given.
                    m_abilities.RemoveAt(0);
                    if (m_abilities.Count > 0)
                    {
                        if (m_preConfirmed == true)
                        {
                            GiveAbility();
                        }
                        else
                        {
                            SetGiveAbilityResultState(GiveAbilityResultState.Initial);
                        }
                    }
                    else
                    {
                        // The overflow check still runs when the last offer is refused, because
                        // abilities accepted earlier may have pushed the count past the slots.
                        if (m_target.abilitySet.abilityCount > m_target.abilitySet.abilitySlots)
                        {
                            SetGiveAbilityResultState(GiveAbilityResultState.Deleting);
                        }
                        else
                        {
                            SetGiveAbilityResultState(GiveAbilityResultState.Complete);
                        }
                    }
                }
                break;
            case GiveAbilityResultState.DeleteConfirmation:
                if (confirmed == true)
                {
                    MessageLog.AddMessageAndAcknowledge(GrammarUtility.CreateActionMessage(Demon.player, m_target, "delete " + m_deleteAbilityTarget.name + " from", "!"), MessageColor.Caution, false);
                    if (m_target is Player)
                    {
                        // For the player, the chosen slot is swapped with the last one and the
                        // last is removed. Example with 5 abilities and slot 2: slots 2 and 4
                        // swap, slot 4 is removed, and the former last ability now sits in slot 2.
                        m_target.abilitySet.SwapAbilitySlots(m_deleteAbilityTargetSlot, m_target.abilitySet.abilityCount - 1);
                        m_target.abilitySet.RemoveAbility(m_target.abilitySet.abilityCount - 1);
                    }
                    else
                    {
                        m_target.abilitySet.RemoveAbility(m_deleteAbilityTargetSlot);
                    }
                    if (m_target == Demon.player)
                    {
                        Demon.playerHotkeyBar.UpdateWithAbilitySet(m_target.abilitySet);
                    }
                    // Deletion repeats until the count fits. With 7 abilities and 5 slots, this
                    // takes two delete rounds.
                    if (m_target.abilitySet.abilityCount > m_target.abilitySet.abilitySlots)
                    {
                        SetGiveAbilityResultState(GiveAbilityResultState.Deleting);
                    }
                    else
                    {
                        SetGiveAbilityResultState(GiveAbilityResultState.Complete);
                    }
                }
                else
                {
                    // Refusing the deletion goes back to the selector. There is no path out of the
                    // deletion loop without deleting.
                    SetGiveAbilityResultState(GiveAbilityResultState.Deleting);
                }
                break;
        }
    }

    protected void Process_None()
    {
        // A null or empty queue completes on the first call, with nothing given.
        if ((m_abilities == null) || (m_abilities.Count == 0))
        {
            SetGiveAbilityResultState(GiveAbilityResultState.Complete);
        }
        else
        {
            // The tooltip is looked up once here, and Process_Initial depends on it while the
            // prompt is open.
            m_tooltip = Object.FindObjectOfType(typeof(Tooltip)) as Tooltip;
            if (m_target.abilitySet != null)
            {
                foreach (Ability ability in m_abilities)
                {
                    // If the target already has any offered ability, the whole result completes
                    // and none of the abilities are given.
                    if (m_target.abilitySet.Contains(ability))
                    {
                        SetGiveAbilityResultState(GiveAbilityResultState.Complete);
                        return;
                    }
                }
                if (m_preConfirmed == true)
                {
                    GiveAbility();
                }
                else
                {
                    SetGiveAbilityResultState(GiveAbilityResultState.Initial);
                }
            }
            else
            {
                SetGiveAbilityResultState(GiveAbilityResultState.Complete);
            }
        }
    }

    protected void Process_Initial()
    {
        // Shows the current ability in the tooltip while the prompt is open. It leaves the tooltip
        // alone if it is displaying some other ability.
        if ((m_tooltip.visible == false) || (m_tooltip.ability == m_abilities[0]))
        {
            m_tooltip.UpdateWithAbility(m_target.abilitySet, m_abilities[0]);
        }
    }

    protected void Process_Deleting()
    {
        m_abilitySelectRequest.UpdateDisplay();
        if (m_abilitySelectRequest.ProcessFrame() == true)
        {
            // A listing of -1 means nothing usable was chosen. Re-entering Deleting logs the
            // warning again and re-initializes the selector.
            if (m_abilitySelectRequest.listingSelected == -1)
            {
                SetGiveAbilityResultState(GiveAbilityResultState.Deleting);
            }
            else
            {
                // Example: listing 2 maps to ability slot 3.
                m_deleteAbilityTargetSlot = m_abilitySelectRequest.listingSelected + 1;
                m_deleteAbilityTarget = m_target.abilitySet.GetAbility(m_deleteAbilityTargetSlot);
                SetGiveAbilityResultState(GiveAbilityResultState.DeleteConfirmation);
            }
        }
    }

    protected void Process_DeleteConfirmation()
    {
        // Nothing else to do here.
    }

    protected void Process_Complete()
    {
    }

    protected void SetGiveAbilityResultState(GiveAbilityResultState newState)
    {
        m_giveAbilityResultState = newState;
        switch (newState)
        {
            case GiveAbilityResultState.Initial:
                // Each prompt is a freshly instantiated prefab, and its answer returns through
                // ProcessConfirmationResult.
                m_confirmationRequest = ((GameObject)Object.Instantiate(Resources.Load("Prefabs/UI/Components/ConfirmationRequest"))).GetComponent<ConfirmationRequest>();
                if (m_source != m_target)
                {
                    m_confirmationRequest.Initialize(GrammarUtility.CreateActionMessage(m_source, m_target, "want to give", " " + m_abilities[0].name + ". Accept? (Y or N)"), MessageColor.Good, true, ProcessConfirmationResult);
                }
                else
                {
                    m_confirmationRequest.Initialize("You can learn " + m_abilities[0].name + ". Accept? (Y or N)", MessageColor.Good, true, ProcessConfirmationResult);
                }
                break;
            case GiveAbilityResultState.Deleting:
                // Example: 7 abilities in 5 slots gives "must delete 2".
                int deleteAmount = m_target.abilitySet.abilityCount - m_target.abilitySet.abilitySlots;
                MessageLog.AddMessageAndAcknowledge(GrammarUtility.CreateActionMessage(m_target, null, "have too many abilities and must delete " + deleteAmount.ToString(), "."), MessageColor.Caution, false);
                if (m_abilitySelectRequest == null)
                {
                    // The selector is looked up only the first time and reused on later rounds.
                    m_abilitySelectRequest = Object.FindObjectOfType(typeof(AbilitySelectRequest)) as AbilitySelectRequest;
                }
                m_abilitySelectRequest.Initialize(m_target.abilitySet, m_target.abilitySet.GetAllLearnedAbilities(), "Delete which ability?", AbilitySelectRequestType.Delete);
                break;
            case GiveAbilityResultState.DeleteConfirmation:
                m_confirmationRequest = ((GameObject)Object.Instantiate(Resources.Load("Prefabs/UI/Components/ConfirmationRequest"))).GetComponent<ConfirmationRequest>();
                m_confirmationRequest.Initialize("Really delete " + m_deleteAbilityTarget.name + "? (Y or N)", MessageColor.Caution, true, ProcessConfirmationResult);
                break;
        }
    }

    /// <summary>
    /// Gives the front ability, logs it and refreshes the player's hotkey bar. It then offers the
    /// next ability, recursing directly when pre-confirmed, or checks for overflow once the queue
    /// is empty.
    /// </summary>
    protected void GiveAbility()
    {
        if (m_source != m_target)
        {
            MessageLog.AddMessageAndAcknowledge(GrammarUtility.CreateActionMessage(m_target, m_source, "receive " + m_abilities[0].name + " from", "!"), MessageColor.VeryGood, false);
        }
        else
        {
            MessageLog.AddMessageAndAcknowledge(GrammarUtility.CreateActionMessage(m_target, null, "receive " + m_abilities[0].name, "!"), MessageColor.VeryGood, false);
        }
        if (m_target is Player)
        {
            m_target.abilitySet.AddAbility(m_abilities[0]);
        }
        else
        {
            m_target.abilitySet.AddAbility(m_abilities[0]);
        }
        if (m_target == Demon.player)
        {
            Demon.playerHotkeyBar.UpdateWithAbilitySet(m_target.abilitySet);
        }
        // The ability is removed only after it has been added, so m_abilities[0] stays valid for
        // the messages above.
        m_abilities.RemoveAt(0);
        if (m_abilities.Count > 0)
        {
            if (m_preConfirmed == true)
            {
                GiveAbility();
            }
            else
            {
                SetGiveAbilityResultState(GiveAbilityResultState.Initial);
            }
        }
        else
        {
            if (m_target.abilitySet.abilityCount > m_target.abilitySet.abilitySlots)
            {
                SetGiveAbilityResultState(GiveAbilityResultState.Deleting);
            }
            else
            {
                SetGiveAbilityResultState(GiveAbilityResultState.Complete);
            }
        }
    }
}
