/*
 * Runs an enemy's demand for part of the player's maximum health, which can be paid, bought off by
 * sacrificing an ally, or refused. Paying moves the amount from the player's maximum health
 * modifier to the enemy's. A sacrifice offer drives a sub-state machine through
 * SetMaximumHealthDemandState: SacrificeSelection hides the demand viewer and polls a character
 * select request each frame in _Process_AwaitingPlayerResponse, then SacrificeConfirmation
 * instantiates a confirmation prompt whose answer comes back through ProcessConfirmationResult. A
 * confirmed sacrifice removes the chosen stable member and ends in Success, while cancelling the
 * selection returns to the normal prompt.
 */
using UnityEngine;
using System.Collections.Generic;

#region Maximum health demand
[AddComponentMenu("Entity/Components/Demand/Maximum Health Demand")]
public class MaximumHealthDemand : Demand
{
    /// <summary>
    /// Sub-state of the awaiting-response phase; only SacrificeSelection and SacrificeConfirmation
    /// run setup in SetMaximumHealthDemandState.
    /// </summary>
    protected enum MaximumHealthDemandState
    {
        Normal,
        NoSacrifice,
        SacrificeSelection,
        SacrificeConfirmation
    }

    #region Serialized fields

    [SerializeField]
    protected int m_baseHealthPercentage = 10;

    /// <summary>
    /// With base 10 and variance 3 the rolled percentage falls anywhere from 7 to 13.
    /// </summary>
    [SerializeField]
    protected int m_healthPercentageVariance = 3;

    /// <summary>
    /// When false, a sacrifice offer is turned down with the no-sacrifice line and the player is
    /// prompted again.
    /// </summary>
    [SerializeField]
    protected bool m_sacrificeAcceptable = true;

    #endregion

    #region Instance fields

    /// <summary>
    /// Set when a sacrifice offer is turned down for either reason, so the next offer is treated as
    /// stalling.
    /// </summary>
    protected bool m_alreadyOfferedSacrifice = false;

    /// <summary>
    /// Found in the scene by _Initialize and kept; SacrificeSelection relies on it being set.
    /// </summary>
    protected CharacterSelectRequest m_characterSelectRequest = null;
    protected ConfirmationRequest m_confirmationRequest = null;

    protected int m_demandAmount = 0;
    protected MaximumHealthDemandState m_maximumHealthDemandState = MaximumHealthDemandState.Normal;
    protected DialogueType m_responseType = DialogueType.MaximumHealthDemand;
    /// <summary>
    /// Listing picked in the character select, converted to a stable index before confirmation; -1
    /// means the selection was cancelled.
    /// </summary>
    protected int m_selectedListing = -1;

    #endregion

    #region Inherited members

    protected override bool isUniqueType
    {
        get { return false; }
    }

    protected override string GetEnemyDemandText()
    {
        switch (m_maximumHealthDemandState)
        {
            case MaximumHealthDemandState.Normal: return m_enemy.personality.GetDialogueString(DialogueType.MaximumHealthDemand);
            // NoSacrifice has two causes, told apart by the setting: sacrifices disallowed, or
            // allowed but the stable is empty.
            case MaximumHealthDemandState.NoSacrifice:
                {
                    if (!m_sacrificeAcceptable)
                    {
                        return m_enemy.personality.GetDialogueString(DialogueType.MaximumHealthDemandNoSacrifice);
                    }
                    else
                    {
                        return m_enemy.personality.GetDialogueString(DialogueType.MaximumHealthDemandNoAllies);
                    }
                }
        }

        return m_enemy.personality.GetDialogueString(DialogueType.MaximumHealthDemand);
    }

    protected override string GetEnemyResponseText()
    {
        return m_enemy.personality.GetDialogueString(m_responseType);
    }

    protected override List<string> GetPlayerOptionsText()
    {
        List<string> options = new List<string>();

        options.Add("Accept. (Cost: " + m_demandAmount + " Maximum HP.)");
        options.Add("Offer to sacrifice an ally instead.");
        options.Add("Refuse.");

        return options;
    }

    protected override void _Initialize()
    {
        // Reset vars
        m_alreadyOfferedSacrifice = false;
        m_maximumHealthDemandState = MaximumHealthDemandState.Normal;

        // Calc demand amount
        int modifiedHealthPercentage = m_baseHealthPercentage + Random.Range(m_healthPercentageVariance * -1, m_healthPercentageVariance + 1);
        // Random.Range with int arguments excludes its upper bound, hence the +1; the percentage
        // is taken of the enemy's base maximum health.
        m_demandAmount = m_enemy.damageable.GetPercentOfBaseMaximumHealth(modifiedHealthPercentage);

        // Cap demand so it doesn't kill
        if (m_demandAmount >= m_player.damageable.maximumHealth)
        {
            // Leaves the player 1 maximum health or more; _IsValid already rules out a player at
            // 1.
            m_demandAmount = m_player.damageable.maximumHealth - 1;
        }

        // Initialize fields
        if (m_characterSelectRequest == null)
        {
            // Only searched while unset, so the scene lookup is done once per component.
            m_characterSelectRequest = FindObjectOfType(typeof(CharacterSelectRequest)) as CharacterSelectRequest;
        }
    }

    protected override bool _IsValid(Player player, Entity enemy, LinkedList<string> historyStrings)
    {
        if (player.damageable == null)
        {
            return false;
        }
        if (player.damageable.maximumHealth == 1)
        {
            return false;
        }

        return true;
    }

    protected override void _Process_AwaitingPlayerResponse()
    {
        // Process sacrifice select state. Do not show demand viewer here since we show a menu instead.
        switch (m_maximumHealthDemandState)
        {
            case MaximumHealthDemandState.SacrificeSelection:
            {
                // ProcessFrame returning true marks the selection as finished; until then this
                // runs again each frame.
                if (m_characterSelectRequest.ProcessFrame())
                {
                    m_selectedListing = m_characterSelectRequest.listingSelected;
                    // Cancelling restores the viewer and the normal prompt; any other listing is
                    // reduced by one because the list passed in has one entry ahead of the stable,
                    // so the result indexes m_player.stable in the confirmation prompt.
                    if (m_selectedListing == -1)
                    {
                        // Cancel
                        m_demandViewer.Show();
                        SetMaximumHealthDemandState(MaximumHealthDemandState.Normal);
                        SetDemandState(DemandState.AwaitingPlayerResponse);
                    }
                    else
                    {
                        // Selected someone, adjust for player character
                        m_selectedListing -= 1;

                        // Confirm choice
                        SetMaximumHealthDemandState(MaximumHealthDemandState.SacrificeConfirmation);
                    }
                }
                break;
            }
        }
    }

    /// <summary>
    /// During SacrificeSelection nothing is shown; otherwise the viewer, hidden by the sacrifice
    /// steps, is shown again once the top result is a TalkResult and it is not already visible.
    /// </summary>
    protected override void _Process_EnemyResponse()
    {
        // Show the text
        switch (m_maximumHealthDemandState)
        {
            case MaximumHealthDemandState.SacrificeSelection: break;
            default:
            {
                if (!m_demandViewer.isVisible && Demon.TopResultIsOfType<TalkResult>())
                {
                    m_demandViewer.Show();
                }
                break;
            }
        }
    }

    /// <summary>
    /// Callback given to the confirmation request. Declining returns to SacrificeSelection, which
    /// initializes the select request again so the player can pick someone else.
    /// </summary>
    protected void ProcessConfirmationResult(bool confirmed)
    {
        // A yes issues a DeleteDemonResult for the selected stable index at once, then ends the
        // demand in Success.
        if (confirmed)
        {
            // Sacrifice
            Demon.ImmediateResult(new DeleteDemonResult(m_player, m_selectedListing, true, true, false, true));

            // Finish
            m_responseType = DialogueType.MaximumHealthDemandSacrificeAccepted;
            m_demandResult = DemandResult.Success;
            SetMaximumHealthDemandState(MaximumHealthDemandState.Normal);
            SetDemandState(DemandState.EnemyResponse);
        }
        else
        {
            SetMaximumHealthDemandState(MaximumHealthDemandState.SacrificeSelection);
        }
    }

    protected override void ProcessPlayerResponse(int selectedOption)
    {
        switch (selectedOption)
        {
            case 0: ResolveGiving(); break;
            case 1: ResolveOfferSacrifice(); break;
            case 2: ResolveRefusal(); break;
        }
    }

    #endregion

    #region Resolutions

    /// <summary>
    /// The same amount is subtracted from the player's modifier and added to the enemy's.
    /// </summary>
    protected void ResolveGiving()
    {
        // Apply effect
        m_player.damageable.AdjustMaximumHealthModifier(m_enemy, m_demandAmount * -1, false, false);
        m_enemy.damageable.AdjustMaximumHealthModifier(m_enemy, m_demandAmount, true, false);

        // Determine response flavor
        if (m_player.damageable.maximumHealth == 1)
        {
            // Yikes
            m_responseType = DialogueType.MaximumHealthDemandToTheLimit;
            // Ending at exactly 1 maximum health, as when _Initialize capped the cost, is a
            // critical success for the enemy.
            m_demandResult = DemandResult.CriticalSuccess;
        }
        else
        {
            m_responseType = DialogueType.MaximumHealthDemandGranted;
            m_demandResult = DemandResult.Success;
        }

        // Finish
        SetDemandState(DemandState.EnemyResponse);
    }

    /// <summary>
    /// A second offer in the same demand always fails as stalling; a first offer is turned down
    /// when sacrifices are disallowed or the stable is empty, and otherwise opens the selection.
    /// </summary>
    protected void ResolveOfferSacrifice()
    {
        // Check for repetition
        if (m_alreadyOfferedSacrifice)
        {
            // Fail
            m_responseType = DialogueType.MaximumHealthDemandStalling;
            m_demandResult = DemandResult.Failure;
            SetDemandState(DemandState.EnemyResponse);
        }

        // Check for sacrifice not being accepted
        else if (!m_sacrificeAcceptable)
        {
            m_alreadyOfferedSacrifice = true;
            SetMaximumHealthDemandState(MaximumHealthDemandState.NoSacrifice);
            SetDemandState(Demand.DemandState.AwaitingPlayerResponse);
        }

        // Check for nothing to sacrifice
        else if (Demon.player.stableCount <= 0)
        {
            m_alreadyOfferedSacrifice = true;
            SetMaximumHealthDemandState(MaximumHealthDemandState.NoSacrifice);
            SetDemandState(Demand.DemandState.AwaitingPlayerResponse);
        }

        // Whohoo
        else
        {
            SetMaximumHealthDemandState(MaximumHealthDemandState.SacrificeSelection);
        }
    }

    protected void ResolveRefusal()
    {
        // Only one option is possible here, just reject
        m_responseType = DialogueType.MaximumHealthDemandRefusal;
        m_demandResult = DemandResult.Failure;
        SetDemandState(DemandState.EnemyResponse);
    }

    #endregion

    #region Substates

    /// <summary>
    /// Stores the sub-state first, then runs its entry setup; Normal and NoSacrifice need none.
    /// </summary>
    protected void SetMaximumHealthDemandState(MaximumHealthDemandState newState)
    {
        m_maximumHealthDemandState = newState;

        switch (m_maximumHealthDemandState)
        {
            // Normal states do nothing
            case MaximumHealthDemandState.Normal: break;
            case MaximumHealthDemandState.NoSacrifice: break;

            // Initialize character select requester
            case MaximumHealthDemandState.SacrificeSelection:
            {
                // Hide the demand viewer while we handle this request
                m_demandViewer.Hide();

                // Add dummy so non-stable listing makes sense
                List<Character> list = Demon.player.entireParty;
                // Pads the party list with null entries up to stableSize + 1 before handing it to
                // the select request.
                while (list.Count < Demon.player.stableSize + 1)
                {
                    list.Add(null);
                }

                m_characterSelectRequest.Initialize(list, "Sacrifice who?", CharacterSelectRequestType.SacrificeDemon);
                break;
            }

            // Create confirmation viewer
            case MaximumHealthDemandState.SacrificeConfirmation:
            {
                // Hide the demand viewer while we handle this request
                m_demandViewer.Hide();

                // Create the object
                m_confirmationRequest = ((GameObject)Instantiate(Resources.Load("Prefabs/UI/Components/ConfirmationRequest"))).GetComponent<ConfirmationRequest>();
                // A new confirmation request is instantiated from a Resources prefab each time
                // this state is entered; it names the stable member at m_selectedListing and
                // reports the answer to ProcessConfirmationResult.
                m_confirmationRequest.Initialize("Really sacrifice " + m_player.stable[m_selectedListing].fullName + "? (Y or N)", MessageColor.Warning, true, ProcessConfirmationResult);

                break;
            }
        }
    }

    #endregion
}
#endregion
