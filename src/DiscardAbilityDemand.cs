using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A demand in which the enemy requests the player to delete an ability.
/// </summary>
[AddComponentMenu("Entity/Components/Demand/Delete Ability Demand")]
public class DiscardAbilityDemand : Demand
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
    protected DeleteAbilityDemandState m_deleteAbilityDemandState;

    /// <summary>
    /// The targeted ability that the enemy wishes to delete.
    /// </summary>
    protected Ability m_targetAbility;

    /// <summary>
    /// Indicates if the player has claimed he absolutely needs the enemy's desired ability.
    /// </summary>
    protected bool m_claimedNeed;

    /// <summary>
    /// Number of disliked abilities, counted during initialization.
    /// </summary>
    protected int m_offensiveAbilities;

    #region Data Values

    /// <summary>
    /// The resistance types on the enemy's dislike list.
    /// </summary>
    public List<ResistanceType> m_offensiveTypes = new List<ResistanceType>();

    /// <summary>
    /// The current response to display to the player.
    /// </summary>
    protected DialogueType m_responseType = DialogueType.DeleteAbilityDemand;

    #endregion

    /// <summary>
    /// Basic constructor.
    /// </summary>
    public DiscardAbilityDemand() { }

    #region Data

    /// <summary>
    /// Indicates if this Demand is unique for the instance.
    /// </summary>
    protected override bool isUniqueType { get { return false; } }

    /// <summary>
    /// So we don't request the same Need this player has to get rid of.
    /// </summary>
    protected string needAbilityTag
    {
        get
        {
            // With no target the tag still goes into history as the literal "NeedAbility: null",
            // so it never matches a real ability name.
            if (m_targetAbility != null)
                return "NeedAbility: " + m_targetAbility.name;
            else
                return "NeedAbility: null";
        }
    }

    #endregion

    /// <summary>
    /// Loads the speech for the enemy's request.
    /// </summary>
    protected override String GetEnemyDemandText()
    {
        String text = String.Empty;
        // The ability name is the only substitution argument passed to the dialogue string, in
        // both the demand and the response text.
        String[] demandText = new String[] { m_targetAbility.name };

        // Four demand lines are chosen from two flags: ruthless or not, and whether the player has
        // already claimed need once.
        if (!m_ruthless)
        {
            if (!m_claimedNeed)
                text = m_enemy.personality.GetDialogueString(DialogueType.DeleteAbilityDemand, demandText);
            else
                text = m_enemy.personality.GetDialogueString(DialogueType.DeleteAbilityDemandNeeded, demandText);
        }
        else
        {
            if (!m_claimedNeed)
                text = m_enemy.personality.GetDialogueString(DialogueType.DeleteAbilityDemandRuthless, demandText);
            else
                text = m_enemy.personality.GetDialogueString(DialogueType.DeleteAbilityDemandNeededRuthless, demandText);
        }

        return text;
    }

    /// <summary>
    /// Loads the speech for the enemy's response to the Player.
    /// </summary>
    protected override String GetEnemyResponseText()
    {
        String[] responseText = new String[] { m_targetAbility.name };

        return m_enemy.personality.GetDialogueString(m_responseType, responseText);
    }

    /// <summary>
    /// Prepares the text for the player's response options.
    /// </summary>
    protected override List<String> GetPlayerOptionsText()
    {
        List<String> options = new List<String>();

        options.Add("Agree and delete " + m_targetAbility.name + ".");
        options.Add("Claim you need " + m_targetAbility.name + " to survive.");
        options.Add("View party (does not affect outcome).");
        options.Add("Refuse.");

        return options;
    }

    /// <summary>
    /// Returns a list of available abilities, in the Player's possession, that would warrant a delete demand.
    /// </summary>
    protected List<Ability> GetDislikedAbilities(LinkedList<String> historyStrings)
    {
        // The learned abilities are copied into a new list, so the loop works on a snapshot rather
        // than the ability set itself.
        List<Ability> learnedAbilities = new List<Ability>(Demon.player.abilitySet.GetAllLearnedAbilities());
        List<Ability> dislikedAbilities = new List<Ability>();

        foreach (Ability ability in learnedAbilities)
        {
            if (m_offensiveTypes.Contains(ability.resistanceType))
            {
                Boolean add = false;

                // Any history tag that contains the ability's name excludes it, and this is a
                // substring test. "NeedAbility: Fire" would also exclude an ability named "Fir".
                foreach (String tag in historyStrings)
                {
                    if (tag.Contains(ability.name))
                    {
                        add = true;
                        break;
                    }
                }

                if (!add)
                {
                    dislikedAbilities.Add(ability);
                }
            }
        }

        return dislikedAbilities;
    }

    /// <summary>
    /// Initializes the target ability and determines strength of the demand.
    /// </summary>
    protected override void _Initialize()
    {
        m_claimedNeed = false;

        // The count taken here is fixed for the whole demand and later drives both the claim-need
        // threshold and the refusal roll.
        List<Ability> dislikedAbilities = GetDislikedAbilities(m_historyStrings);

        m_offensiveAbilities = dislikedAbilities.Count;

        // With no disliked abilities, the target keeps whatever value it held before. _IsValid is
        // expected to have rejected that case.
        if (m_offensiveAbilities > 0)
        {
            m_targetAbility = dislikedAbilities[UnityEngine.Random.Range(0, m_offensiveAbilities)];
        }

        // The tag is appended after the target is chosen, so later demands in the same
        // conversation skip this ability.
        m_historyStrings.AddLast(needAbilityTag);

        if (m_characterSelectRequest == null)
        {
            m_characterSelectRequest = UnityEngine.Object.FindObjectOfType(typeof(CharacterSelectRequest)) as CharacterSelectRequest;
        }
    }

    protected override bool _IsValid(Player player, Entity enemy, LinkedList<String> historyStrings)
    {
        List<Ability> dislikedAbilities = GetDislikedAbilities(historyStrings);

        if (dislikedAbilities.Count > 0)
            return true;

        return false;
    }

    protected override void _Process_AwaitingPlayerResponse()
    {
        switch (m_deleteAbilityDemandState)
        {
            case DeleteAbilityDemandState.ViewingParty:

                // Nothing happens until the select screen reports a finished choice for this
                // frame.
                if (!m_characterSelectRequest.ProcessFrame())
                    return;

                int choice = m_characterSelectRequest.listingSelected;

                // A choice of -1 means the viewer was backed out of, so the demand screen is shown
                // again and the player is asked to respond once more.
                if (choice == -1)
                {
                    m_demandViewer.Show();
                    SetDeleteAbilityDemandState(DeleteAbilityDemandState.Normal);
                    SetDemandState(DemandState.AwaitingPlayerResponse);
                }
                else
                {
                    // Re-entering ViewingParty rebuilds the select list, so after a sheet is
                    // opened the player returns to the party list.
                    SetDeleteAbilityDemandState(DeleteAbilityDemandState.ViewingParty); // Stay in this state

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
        // The demand viewer is not shown again while the party list is open, because it would
        // overlap the select screen.
        if (m_deleteAbilityDemandState != DeleteAbilityDemandState.ViewingParty)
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
                ResolveDeleteAbility();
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
            // The ability is removed before the outcome is worked out, so every agreement costs
            // the skill whatever the result.
            Demon.player.abilitySet.RemoveAbility(m_targetAbility);

            // Roll runs from 1 to 3 and has no random part. Non-ruthless with need claimed gives 3
            // (CriticalSuccess), ruthless without a claim gives 1 (None).
            Int32 roll = 1;

            if (m_claimedNeed)
                roll++;

            if (!m_ruthless)
                roll++;

            if (roll >= 3)
            {
                m_demandResult = DemandResult.CriticalSuccess;
                m_responseType = DialogueType.DeleteAbilityDemandAgree3;
            }
            else if (roll == 2)
            {
                m_demandResult = DemandResult.Success;
                m_responseType = DialogueType.DeleteAbilityDemandAgree2;
            }
            else
            {
                m_demandResult = DemandResult.None;
                m_responseType = DialogueType.DeleteAbilityDemandAgree1;
            }

            SetDemandState(DemandState.EnemyResponse);
        }
        else
        {
            // Declining the confirmation returns to the option list with no effect on claimed need
            // or the outcome.
            m_demandViewer.Show();
            SetDeleteAbilityDemandState(DeleteAbilityDemandState.Normal);
            SetDemandState(DemandState.AwaitingPlayerResponse);
        }
    }

    protected void ResolveDeleteAbility()
    {
        SetDeleteAbilityDemandState(DeleteAbilityDemandState.Confirmation);
    }

    protected void ResolveClaimNeed()
    {
        // Worked example: 1 disliked ability, not ruthless, gives 100 (certain acceptance). 2
        // disliked and ruthless gives 0. On a second claim the threshold is halved, so 100 becomes
        // 50. It can go negative, which makes acceptance impossible.
        Int32 threshold = 150 - (50 * m_offensiveAbilities);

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
                m_responseType = DialogueType.DeleteAbilityDemandAcceptFirstNeed;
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
                m_responseType = DialogueType.DeleteAbilityDemandAcceptSecondNeed;
                SetDemandState(DemandState.EnemyResponse);
            }
            else
            {
                if (!m_ruthless)
                {
                    m_demandResult = DemandResult.CriticalFailure;
                    m_responseType = DialogueType.DeleteAbilityDemandRejectWhiner;
                }
                else
                {
                    m_demandResult = DemandResult.TotalFailure;
                    m_responseType = DialogueType.DeleteAbilityDemandRejectWhinerRuthless;
                }
                SetDemandState(DemandState.EnemyResponse);
            }
        }
    }

    protected void ResolveViewParty()
    {
        SetDeleteAbilityDemandState(DeleteAbilityDemandState.ViewingParty);
    }

    protected void ResolveRefusal()
    {
        Int32 roll = 1;

        // Nested checks mean 3 or 4 disliked abilities add 1, and 5 or more add 2.
        if (m_offensiveAbilities >= 3)
        {
            roll++;

            if (m_offensiveAbilities >= 5)
                roll++;
        }

        if (m_ruthless)
            roll++;

        // A refusal after a claim of need weighs heavily here, adding 2.
        if (m_claimedNeed)
            roll += 2;

        // Range(1, 3) yields 1 or 2, so this adds 1 with even odds.
        if (UnityEngine.Random.Range(1, 3) == 2)
            roll++;

        // Roll ranges from 1 to 7, and every value of 6 or more falls into TotalFailure.
        if (roll == 1)
        {
            m_demandResult = DemandResult.None;
            m_responseType = DialogueType.DeleteAbilityDemandRefuse1;
        }
        else if (roll == 2 || roll == 3)
        {
            m_demandResult = DemandResult.Failure;
            m_responseType = DialogueType.DeleteAbilityDemandRefuse2;
        }
        else if (roll == 4 || roll == 5)
        {
            m_demandResult = DemandResult.CriticalFailure;
            m_responseType = DialogueType.DeleteAbilityDemandRefuse3;
        }
        else
        {
            m_demandResult = DemandResult.TotalFailure;
            m_responseType = DialogueType.DeleteAbilityDemandRefuse4;
        }

        SetDemandState(DemandState.EnemyResponse);
    }

    protected void SetDeleteAbilityDemandState(DeleteAbilityDemandState newState)
    {
        m_deleteAbilityDemandState = newState;

        switch (m_deleteAbilityDemandState)
        {
            case DeleteAbilityDemandState.Normal:
                break;

            case DeleteAbilityDemandState.ViewingParty:
                m_demandViewer.Hide();

                List<Character> characters = Demon.player.entireParty;

                // The list is padded with nulls up to stable size plus the player, so empty slots
                // appear as listings and indexes line up with stable[choice - 1]. This appends to
                // the list that entireParty returns.
                while (characters.Count < Demon.player.stableSize + 1)
                {
                    characters.Add(null);
                }

                m_characterSelectRequest.Initialize(characters, "View details on which party member?", CharacterSelectRequestType.ViewParty);
                break;

            case DeleteAbilityDemandState.Confirmation:
                m_demandViewer.Hide();
                // A new confirmation prefab is instantiated each time this state is entered, and
                // its answer arrives through the ProcessConfirmationResult callback.
                m_confirmationRequest = ((GameObject)GameObject.Instantiate(Resources.Load("Prefabs/UI/Components/ConfirmationRequest"))).GetComponent<ConfirmationRequest>();
                m_confirmationRequest.Initialize("Really delete " + m_targetAbility.name + "? (Y or N)", MessageColor.Warning, true, ProcessConfirmationResult);
                break;
        }
    }

    /// <summary>
    /// State this request is currently in, which controls speech when it is the enemy's response, controls responses when the player enters input, and may change the state (<c>DeleteAbilityDemandState.Confirmation</c>) when certain inputs occur.
    /// </summary>
    protected enum DeleteAbilityDemandState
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
        /// Special state that occurs when the player attempts to erase one of his abilities that warrants a demand.
        /// </summary>
        Confirmation
    }
}
