using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A demand in which the enemy requests the player to delete an ally.
/// </summary>
[AddComponentMenu("Entity/Components/Demand/Delete Demon Demand")]
public class DiscardDemonDemand : Demand
{
    /// <summary>
    /// Indicates that the demand is expected to be much more difficult and will result in a far greater hit on the Player's demon if refused.
    /// </summary>
    public bool m_ruthless;


    /// <summary>
    /// The <c>CharacterSelectRequest</c> component in this Demand's prefab, used to view the Player's party.
    /// </summary>
    protected CharacterSelectRequest m_characterSelectRequest;


    /// <summary>
    /// The confirmation screen when the deletion is chosen.
    /// </summary>
    protected ConfirmationRequest m_confirmationRequest;

    /// <summary>
    /// The Demand's state depending on prompts that occur.
    /// </summary>
    protected DeleteDemonDemandState m_deleteDemonDemandState;

    /// <summary>
    /// The targeted ally that the enemy wishes to delete.
    /// </summary>
    protected Character m_targetAlly;

    /// <summary>
    /// Indicates if the player has claimed he absolutely needs the enemy's desired ally.
    /// </summary>
    protected Boolean m_claimedNeed;

    /// <summary>
    /// Number of disliked allies, counted during initialization.
    /// </summary>
    protected Int32 m_offensiveAllies;

    /// <summary>
    /// Spare ability dislike count used in initialization based on ally target.
    /// </summary>
    protected Int32 m_targetAllyOffensiveAbilities;


    #region Data Values

    /// <summary>
    /// The resistance types on the enemy's dislike list.
    /// </summary>
    public List<ResistanceType> m_offensiveTypes = new List<ResistanceType>();


    /// <summary>
    /// The current response to display to the player.
    /// </summary>
    protected DialogueType m_responseType = DialogueType.DeleteDemonDemand;

    #endregion

    /// <summary>
    /// Basic constructor.
    /// </summary>
    public DiscardDemonDemand() { }

    #region Data

    /// <summary>
    /// Indicates if this Demand is unique for the instance.
    /// </summary>
    protected override bool isUniqueType { get { return false; } }

    /// <summary>
    /// So we don't request the same Need this player has to get rid of.
    /// </summary>
    protected string needAllyTag
    {
        get
        {
            // With no target the tag still goes into history as the literal "NeedAlly: null".
            if (m_targetAlly != null)
                return "NeedAlly: " + m_targetAlly.fullName;
            else
                return "NeedAlly: null";
        }
    }

    #endregion

    /// <summary>
    /// Loads the speech for the enemy's request.
    /// </summary>
    protected override String GetEnemyDemandText()
    {
        String text = String.Empty;
        // The ally's full name is the only substitution argument passed to the dialogue string.
        String[] demandText = new String[] { m_targetAlly.fullName };

        if (!m_ruthless)
        {
            if (!m_claimedNeed)
                text = m_enemy.personality.GetDialogueString(DialogueType.DeleteDemonDemand, demandText);
            else
                text = m_enemy.personality.GetDialogueString(DialogueType.DeleteDemonDemandNeeded, demandText);
        }
        else
        {
            if (!m_claimedNeed)
                text = m_enemy.personality.GetDialogueString(DialogueType.DeleteDemonDemandRuthless, demandText);
            else
                text = m_enemy.personality.GetDialogueString(DialogueType.DeleteDemonDemandNeededRuthless, demandText);
        }

        return text;
    }

    /// <summary>
    /// Loads the speech for the enemy's response to the Player.
    /// </summary>
    protected override String GetEnemyResponseText()
    {
        String[] responseText = new String[] { m_targetAlly.fullName };

        return m_enemy.personality.GetDialogueString(m_responseType, responseText);
    }

    /// <summary>
    /// Prepares the text for the player's response options.
    /// </summary>
    protected override List<String> GetPlayerOptionsText()
    {
        List<String> options = new List<String>();

        options.Add("Delete " + m_targetAlly.fullName + ".");
        options.Add("Claim you cannot betray your trusted ally.");
        options.Add("View party (does not affect outcome).");
        options.Add("Refuse.");

        return options;
    }

    /// <summary>
    /// Returns a list of available allies, in the Player's possession, that would warrant a delete demand.
    /// </summary>
    protected List<Character> GetDislikedAllies(LinkedList<String> historyStrings)
    {
        // Only stable members are candidates, so the player character can never be the target.
        List<Character> partyAllies = new List<Character>(Demon.player.stable);
        List<Character> dislikedAllies = new List<Character>();

        foreach (Character ally in partyAllies)
        {
            // Allies without an ability set are skipped, and the count helper below also returns 0
            // for them.
            if (ally.abilitySet == null)
                continue;

            if (GetAllyDislikedAbilityCount(ally) > 0)
            {
                Boolean add = false;

                foreach (String tag in historyStrings)
                {
                    // Any history tag containing the ally's full name excludes it, and this is a
                    // substring match, so names that contain other names also collide.
                    if (tag.Contains(ally.fullName))
                    {
                        add = true;
                        break;
                    }
                }

                if (!add)
                {
                    dislikedAllies.Add(ally);
                }
            }
        }

        return dislikedAllies;
    }

    protected Int32 GetAllyDislikedAbilityCount(Character ally)
    {
        if (ally.abilitySet == null)
            return 0;

        // Every learned ability whose resistance type is on the dislike list counts once, so two
        // abilities of the same disliked type count as 2.
        List<Ability> learnedAbilities = ally.abilitySet.GetAllLearnedAbilities();
        Int32 count = 0;

        foreach (Ability ability in learnedAbilities)
        {
            if (m_offensiveTypes.Contains(ability.resistanceType))
            {
                count++;
            }
        }

        return count;
    }

    /// <summary>
    /// Initializes the target ally and determines strength of the demand.
    /// </summary>
    protected override void _Initialize()
    {
        m_claimedNeed = false;
        // Unlike the ability demand, the sub-state is reset here, so a reused component never
        // starts in ViewingParty or Confirmation.
        m_deleteDemonDemandState = DeleteDemonDemandState.Normal;

        List<Character> dislikedAllies = GetDislikedAllies(m_historyStrings);

        m_offensiveAllies = dislikedAllies.Count;

        if (m_offensiveAllies > 0)
        {
            // The target's own dislike count is taken only when a target exists. Otherwise it
            // keeps its previous value.
            m_targetAlly = dislikedAllies[UnityEngine.Random.Range(0, m_offensiveAllies)];
            m_targetAllyOffensiveAbilities = GetAllyDislikedAbilityCount(m_targetAlly);
        }

        // The tag is appended after the target is picked, so later demands in this conversation
        // skip this ally.
        m_historyStrings.AddLast(needAllyTag);        

        if (m_characterSelectRequest == null)
        {
            m_characterSelectRequest = UnityEngine.Object.FindObjectOfType(typeof(CharacterSelectRequest)) as CharacterSelectRequest;
        }
    }

    protected override bool _IsValid(Player player, Entity enemy, LinkedList<String> historyStrings)
    {
        List<Character> dislikedAllies = GetDislikedAllies(historyStrings);

        if (dislikedAllies.Count > 0)
            return true;

        return false;
    }

    protected override void _Process_AwaitingPlayerResponse()
    {
        switch (m_deleteDemonDemandState)
        {
            case DeleteDemonDemandState.ViewingParty:

                // Nothing happens until the select screen reports a finished choice for this
                // frame.
                if (!m_characterSelectRequest.ProcessFrame())
                    return;

                int choice = m_characterSelectRequest.listingSelected;

                // A choice of -1 means the viewer was backed out of, so the demand screen returns
                // and the player is asked again.
                if (choice == -1)
                {
                    m_demandViewer.Show();
                    SetDeleteDemonDemandState(DeleteDemonDemandState.Normal);
                    SetDemandState(DemandState.AwaitingPlayerResponse);
                }
                else
                {
                    // Re-entering ViewingParty rebuilds the select list, so after a sheet is
                    // opened the player returns to the list.
                    SetDeleteDemonDemandState(DeleteDemonDemandState.ViewingParty); // Stay in this state

                    if (choice == 0) // Player
                    {
                        CharacterSheet sheet = ((GameObject)GameObject.Instantiate(Resources.Load("Prefabs/UI/Components/InformativeCharacterSheet"))).GetComponent<InformativeCharacterSheet>();
                        sheet.Initialize(Demon.player, null);
                    }
                    else // Demons
                    {
                        CharacterSheet sheet = ((GameObject)GameObject.Instantiate(Resources.Load("Prefabs/UI/Components/InformativeCharacterSheet"))).GetComponent<InformativeCharacterSheet>();
                        // Listing 0 is the player, so stable slots are shifted by one.
                        sheet.Initialize(Demon.player.stable[choice - 1], null);
                    }
                }

                break;
        }
    }

    protected override void _Process_EnemyResponse()
    {
        // The demand viewer is not shown again while the party list is open.
        if (m_deleteDemonDemandState != DeleteDemonDemandState.ViewingParty)
        {
            if (!m_demandViewer.isVisible && Demon.TopResultIsOfType<TalkResult>())
            {
                m_demandViewer.Show();
            }
        }
    }

    protected override void ProcessPlayerResponse(Int32 selectedOption)
    {
        switch (selectedOption)
        {
            case 0:
                ResolveDeleteAlly();
                break;

            case 1:
                ResolveClaimNeed();
                break;

            case 2:
                ResolveViewParty();
                break;

            case 3:
                ResolveRefusal();
                break;
        }
    }

    protected void ProcessConfirmationResult(Boolean confirmed)
    {
        if (confirmed)
        {
            // The ally is removed through an immediate result by its slot, and this happens before
            // the outcome is set, so agreeing always costs the ally.
            Demon.ImmediateResult(new DeleteDemonResult(Demon.player, Demon.player.GetSlotOfCharacter(m_targetAlly), true, false, true, true));

            // Only a non-ruthless demand after a claim of need drops to Success with betrayal
            // dialogue. Every other agreement is CriticalSuccess.
            if (!m_ruthless)
            {
                if (!m_claimedNeed)
                {
                    m_demandResult = DemandResult.CriticalSuccess;
                    m_responseType = DialogueType.DeleteDemonDemandAgree;
                }
                else
                {
                    m_demandResult = DemandResult.Success;
                    m_responseType = DialogueType.DeleteDemonDemandBetrayal;
                }
            }
            else
            {
                m_demandResult = DemandResult.CriticalSuccess;
                m_responseType = DialogueType.DeleteDemonDemandAgree;
            }

            // The sub-state is reset on agreement so that the response step does not treat the
            // demand as still in Confirmation.
            SetDeleteDemonDemandState(DeleteDemonDemandState.Normal);
            SetDemandState(DemandState.EnemyResponse);
        }
        else
        {
            m_demandViewer.Show();
            SetDeleteDemonDemandState(DeleteDemonDemandState.Normal);
            SetDemandState(DemandState.AwaitingPlayerResponse);
        }
    }

    protected void ResolveDeleteAlly()
    {
        SetDeleteDemonDemandState(DeleteDemonDemandState.Confirmation);
    }

    protected void ResolveClaimNeed()
    {
        // Worked example: 1 disliked ally with 2 disliked abilities gives 170 - 50 - 40 = 80.
        // Ruthless lowers it to 30, and a second claim halves it to 15. A large count drives it
        // below 1, so acceptance never happens.
        Int32 threshold = 170 - (50 * m_offensiveAllies) - (20 * m_targetAllyOffensiveAbilities);

        if (m_ruthless)
            threshold -= 50;

        if (m_claimedNeed)
            threshold /= 2;

        Boolean accepted = false;

        // Random.Range with int bounds excludes the upper bound, so this draws 1 to 100.
        if (UnityEngine.Random.Range(1, 101) <= threshold)
            accepted = true;

        // A failed first claim does not end the demand. It sets the flag and asks again, and a
        // second failure ends it with a harsher result.
        if (!m_claimedNeed)
        {
            if (accepted)
            {
                m_demandResult = DemandResult.None;
                m_responseType = DialogueType.DeleteDemonDemandAcceptFirstNeed;
                SetDemandState(DemandState.EnemyResponse);
            }
            else
            {
                m_claimedNeed = true;
                SetDemandState(DemandState.AwaitingPlayerResponse);
            }
        }
        else
        {
            if (accepted)
            {
                m_demandResult = DemandResult.None;
                m_responseType = DialogueType.DeleteDemonDemandAcceptSecondNeed;
                SetDemandState(DemandState.EnemyResponse);
            }
            else
            {
                if (!m_ruthless)
                {
                    m_demandResult = DemandResult.CriticalFailure;
                    m_responseType = DialogueType.DeleteDemonDemandRejectWhiner;
                }
                else
                {
                    m_demandResult = DemandResult.TotalFailure;
                    m_responseType = DialogueType.DeleteDemonDemandRejectWhinerRuthless;
                }
                SetDemandState(DemandState.EnemyResponse);
            }
        }
    }

    protected void ResolveViewParty()
    {
        SetDeleteDemonDemandState(DeleteDemonDemandState.ViewingParty);
    }

    protected void ResolveRefusal()
    {
        Int32 roll = 1;

        if (m_offensiveAllies >= 3)
        {
            roll++;
        }

        if (m_targetAllyOffensiveAbilities >= 3)
        {
            roll++;
        }

        // Unlike the ability demand, a prior claim of need lowers a non-ruthless refusal by 2, and
        // it is ignored when the demand is ruthless.
        if (m_ruthless)
            roll++;
        else if (m_claimedNeed)
            roll -= 2;

        // Range(1, 3) yields 1 or 2, so this adds 1 with even odds.
        if (UnityEngine.Random.Range(1, 3) == 2)
            roll++;

        // Roll can fall to -1 after the claim-of-need penalty, so the lowest band uses <= 1. The
        // top is at most 5, and everything from 4 up is CriticalFailure.
        if (roll <= 1)
        {
            m_demandResult = DemandResult.None;
            m_responseType = DialogueType.DeleteDemonDemandRefuse1;
        }
        else if (roll == 2 || roll == 3)
        {
            m_demandResult = DemandResult.Failure;
            m_responseType = DialogueType.DeleteDemonDemandRefuse2;
        }
        else if (roll >= 4)
        {
            m_demandResult = DemandResult.CriticalFailure;
            m_responseType = DialogueType.DeleteDemonDemandRefuse3;
        }

        SetDemandState(DemandState.EnemyResponse);
    }

    protected void SetDeleteDemonDemandState(DeleteDemonDemandState newState)
    {
        m_deleteDemonDemandState = newState;

        switch (m_deleteDemonDemandState)
        {
            case DeleteDemonDemandState.Normal:
                break;

            case DeleteDemonDemandState.ViewingParty:
                m_demandViewer.Hide();

                List<Character> characters = Demon.player.entireParty;

                // The list is padded with nulls up to stable size plus the player, so listing
                // indexes line up with stable[choice - 1]. This appends to the list that
                // entireParty returns.
                while (characters.Count < Demon.player.stableSize + 1)
                {
                    characters.Add(null);
                }

                m_characterSelectRequest.Initialize(characters, "View details on which party member?", CharacterSelectRequestType.ViewParty);
                break;

            case DeleteDemonDemandState.Confirmation:
                m_demandViewer.Hide();
                // A new confirmation prefab is instantiated on each entry, and its answer arrives
                // through the ProcessConfirmationResult callback.
                m_confirmationRequest = ((GameObject)GameObject.Instantiate(Resources.Load("Prefabs/UI/Components/ConfirmationRequest"))).GetComponent<ConfirmationRequest>();
                m_confirmationRequest.Initialize("Really sacrifice " + m_targetAlly.fullName + "? (Y or N)", MessageColor.Warning, true, ProcessConfirmationResult);
                break;
        }
    }

    /// <summary>
    /// State this request is currently in, which controls speech when it is the enemy's response, controls responses when the player enters input, and may change the state (<c>DeleteDemonDemandState.Confirmation</c>) when certain inputs occur.
    /// </summary>
    protected enum DeleteDemonDemandState
    {
        /// <summary>
        /// Normal (no special states) state for displaying appropriate speech based on enemy's response and prompting player responses when awaiting player response. Special responses to Player (<c>ViewingParty</c>).
        /// </summary>
        Normal,

        /// <summary>
        /// State when the player requests to view his party (affects nothing).
        /// </summary>
        ViewingParty,

        /// <summary>
        /// Special state that occurs when the player attempts to delete one of his allies that warrants a demand.
        /// </summary>
        Confirmation
    }
}
