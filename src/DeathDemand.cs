/*
 * Lets the enemy demand the death of one of the player's stable members. Because it is not a
 * unique type, it can be offered again as long as the stable holds at least one member. Agreeing
 * leads through two steps with the demand view hidden: a character picker that lists the party,
 * then a yes/no confirmation prefab whose callback either sacrifices the chosen member or reopens
 * the picker. Refusing settles at once as a failure.
 */
using System.Collections.Generic;
using UnityEngine;

[AddComponentMenu("Entity/Components/Demand/Death Demand")]
public class DeathDemand : Demand {

    // STATES
    protected CharacterSelectRequest m_characterSelectRequest;
    protected ConfirmationRequest m_confirmationRequest;
    protected DeathDemandState m_deathDemandState;

    // INTERNAL
    protected DialogueType m_responseType = DialogueType.DeathDemand;
    /// <summary>
    /// Starts at -1. It holds the picker's listing and, after the shift in
    /// _Process_AwaitingPlayerResponse, the index into m_player.stable.
    /// </summary>
    protected int m_selectedListing = -1;

    // OVERRIDES

    protected override bool isUniqueType {
        // Returning false lets this demand recur; its type tag is still recorded on completion but
        // is not checked.
        get {
            return false;
        }
    }
    protected override string GetEnemyDemandText() {
        return m_enemy.personality.GetDialogueString(DialogueType.DeathDemand);
    }
    protected override string GetEnemyResponseText() {
        return m_enemy.personality.GetDialogueString(m_responseType);
    }
    protected override List<string> GetPlayerOptionsText() {
        var strings = new List<string>();
        strings.Add("Agree to sacrifice an ally.");
        strings.Add("Refuse.");
        return strings;
    }
    protected override void _Initialize() {
        m_deathDemandState = DeathDemandState.Normal;
        if (m_characterSelectRequest == null) {
            m_characterSelectRequest = FindObjectOfType(typeof(CharacterSelectRequest)) as CharacterSelectRequest;
        }
    }
    protected override bool _IsValid(Player player, Entity enemy, LinkedList<string> historyStrings) {
        if (player.stableCount <= 0) {
            return false;
        }
        return true;
    }
    protected override void _Process_AwaitingPlayerResponse() {
        switch (m_deathDemandState) {
            case DeathDemandState.SacrificeSelection:
                if (m_characterSelectRequest.ProcessFrame()) {
                    // A listing of -1 means the player backed out, which restores the option menu.
                    m_selectedListing = m_characterSelectRequest.listingSelected;
                    if (m_selectedListing == -1) {
                        m_demandViewer.Show();
                        SetDeathDemandState(DeathDemandState.Normal);
                        SetDemandState(DemandState.AwaitingPlayerResponse);
                    } else {
                        // Picker listings run one ahead of the stable slots, so listing 1 maps to
                        // stable[0]; the confirmation prompt and the sacrifice both use the
                        // shifted value.
                        m_selectedListing = m_selectedListing - 1;
                        SetDeathDemandState(DeathDemandState.SacrificeConfirmation);
                    }
                }
                break;
        }
    }
    protected override void _Process_EnemyResponse() {
        // Skips re-showing while the picker is open. Otherwise it restores the view that the
        // sacrifice steps hid, once a talk result is on top, so the base class can start its wait.
        if (m_deathDemandState != DeathDemandState.SacrificeSelection && !m_demandViewer.isVisible && Demon.TopResultIsOfType<TalkResult>()) {
            m_demandViewer.Show();
        }
    }
    protected void ProcessConfirmationResult(bool confirmed) {
        if (confirmed) {
            // The sacrifice goes through Demon.ImmediateResult with the shifted stable index
            // before the accepted reply is posted.
            Demon.ImmediateResult(new DeleteDemonResult(m_player, m_selectedListing, true, true, false, true));
            m_responseType = DialogueType.DeathDemandAccepted;
            m_demandResult = DemandResult.CriticalSuccess;
            SetDeathDemandState(DeathDemandState.Normal);
            SetDemandState(DemandState.EnemyResponse);
        } else {
            // Declining returns to the picker, not to the option menu.
            SetDeathDemandState(DeathDemandState.SacrificeSelection);
        }
    }
    protected override void ProcessPlayerResponse(int selectedOption) {
        switch (selectedOption) {
            case 0:
                ResolveGiving();
                break;
            case 1:
                ResolveRefusal();
                break;
        }
    }

    // RESOLVERS

    protected void ResolveGiving() {
        // Only opens the picker; the demand stays in AwaitingPlayerResponse, so the per-frame hook
        // polls it.
        SetDeathDemandState(DeathDemandState.SacrificeSelection);
    }
    protected void ResolveRefusal() {
        m_responseType = DialogueType.DeathDemandRefusal;
        m_demandResult = DemandResult.Failure;
        SetDemandState(DemandState.EnemyResponse);
    }
    
    // SETTERS

    protected void SetDeathDemandState(DeathDemandState newState) {
        m_deathDemandState = newState;
        switch (m_deathDemandState) {
            case DeathDemandState.Normal:
                break;
            case DeathDemandState.SacrificeSelection:
                m_demandViewer.Hide();
                // The party list is padded with nulls until it holds stableSize + 1 entries. For
                // example, with stableSize 4 and three entries, two nulls are added.
                List<Character> associates = Demon.player.entireParty;
                while(associates.Count < (Demon.player.stableSize + 1)) {
                    associates.Add(null);
                }
                m_characterSelectRequest.Initialize(associates, "Sacrifice who?", CharacterSelectRequestType.SacrificeDemon);                
                break;
            case DeathDemandState.SacrificeConfirmation:
                m_demandViewer.Hide();
                // A fresh confirmation prefab is loaded and instantiated each time this state is
                // entered, and its answer arrives through ProcessConfirmationResult.
                m_confirmationRequest = ((GameObject)GameObject.Instantiate(Resources.Load("Prefabs/UI/Components/ConfirmationRequest"))).GetComponent<ConfirmationRequest>();
                m_confirmationRequest.Initialize("Really sacrifice " + m_player.stable[m_selectedListing].fullName + "? (Y or N)", MessageColor.Warning, true, ProcessConfirmationResult);
                break;
        }
    }

    // HELPER CLASSES
    protected enum DeathDemandState {
        Normal,
        SacrificeSelection,
        /// <summary>
        /// Nothing polls this state each frame; it waits on the confirmation callback.
        /// </summary>
        SacrificeConfirmation
    }
}
