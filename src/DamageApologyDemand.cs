/*
 * Runs one negotiation turn in which an enemy worn down to two thirds of its base health or less
 * demands amends for damage, and it resolves the player's five possible answers. The shared base
 * class drives the turn. It asks for the option strings and passes the chosen index to
 * ProcessPlayerResponse. When it enters the enemy-response state it reads m_responseType through
 * GetEnemyResponseText, so each resolver must set m_responseType and m_demandResult before it
 * switches state. Most answers settle at once with a roll from 1 to 100 against a biased
 * threshold. The healing-magic answer instead opens a sub-state that hides the demand view and
 * polls a character picker each frame until the player chooses or backs out.
 */
using System.Collections.Generic;
using UnityEngine;

[AddComponentMenu("Entity/Components/Demand/Damage Apology Demand")]
public class DamageApologyDemand : Demand {

    // STATES
    protected CharacterSelectRequest m_characterSelectRequest;
    /// <summary>
    /// Sub-state layered over the base DemandState; only ChooseHealer changes what happens each
    /// frame while the player's answer is awaited.
    /// </summary>
    protected DamageApologyDemandState m_damageApologyDemandState;

    // INTERNAL
    protected DialogueType m_responseType = DialogueType.DamageApologyDemand;

    // OVERRIDES

    protected override bool isUniqueType {
        // Returning true makes the base class refuse this demand once a completed one has recorded
        // its type tag in the shared history.
        get {
            return true;
        }
    }
    protected override string GetEnemyDemandText() {
        return m_enemy.personality.GetDialogueString(DialogueType.DamageApologyDemand);
    }
    /// <summary>
    /// Reads m_responseType, which starts as the plain demand key and is overwritten by each
    /// resolver before it enters the enemy-response state.
    /// </summary>
    protected override string GetEnemyResponseText() {
        return m_enemy.personality.GetDialogueString(m_responseType);
    }
    /// <summary>
    /// Option order must match the cases in ProcessPlayerResponse: index 0 is healing magic, 1 heal
    /// stone, 2 apology, 3 blame and 4 threat.
    /// </summary>
    protected override List<string> GetPlayerOptionsText() {
        var strings = new List<string>();
        strings.Add("Offer to dull the pain with Healing magic.");
        if (m_player.inventory != null) {
            // Shows the player's current stone count beside the offer; picking it with none leads
            // to the fake-out branch in ResolveOfferHealStone.
            strings.Add("Offer a heal stone. (You have " + m_player.inventory.GetQuantityOfItem(m_player.inventory.FindItemByName("heal stone")) + ".)");
        } else {
            strings.Add("Offer a heal stone. (You have 0.)");
        }
        strings.Add("Give an apology.");
        strings.Add("Blame it on the heat of battle.");
        strings.Add("Threaten further violence.");
        return strings;
    }
    protected override void _Initialize() {
        m_damageApologyDemandState = DamageApologyDemandState.Normal;
        if (m_characterSelectRequest == null) {
            // The scene's picker is looked up only if this component does not already hold one.
            m_characterSelectRequest = FindObjectOfType(typeof(CharacterSelectRequest)) as CharacterSelectRequest;
        }
        // Both apology demands write and check this same tag, so once either has started on a
        // given history list, neither is offered again.
        m_historyStrings.AddLast("ApologyRequested");
    }
    protected override bool _IsValid(Player player, Entity enemy, LinkedList<string> historyStrings) {
        if (historyStrings.Contains("ApologyRequested")) {
            return false;
        }
        // Offered only while the enemy's base health percentage is 67 or lower; an enemy without a
        // damageable is never eligible.
        if (enemy.damageable != null && enemy.damageable.basePercentHealth <= 67) {
            return true;
        }
        return false;
    }
    protected override void _Process_AwaitingPlayerResponse() {
        switch (m_damageApologyDemandState) {
            case DamageApologyDemandState.ChooseHealer:
                // ProcessFrame returns true once the picker closes, and listingSelected is -1 when
                // the player backed out.
                if (m_characterSelectRequest.ProcessFrame()) {
                    int selected = m_characterSelectRequest.listingSelected;
                    if (selected == -1) {
                        // Backing out restores the view and re-enters AwaitingPlayerResponse,
                        // which posts the demand text and the option list again so the player can
                        // answer anew.
                        m_demandViewer.Show();
                        SetDamageApologyDemandState(DamageApologyDemandState.Normal);
                        SetDemandState(DemandState.AwaitingPlayerResponse);
                    } else {
                        m_demandViewer.Show();
                        SetDamageApologyDemandState(DamageApologyDemandState.Normal);
                        // Any chosen helper settles the demand with a neutral result and the
                        // pain-relief reply.
                        m_responseType = DialogueType.DamageApologyDemandPainRelief;
                        m_demandResult = DemandResult.None;
                        SetDemandState(DemandState.EnemyResponse);
                    }
                }
                break;
        }
    }
    protected override void _Process_EnemyResponse() {
        // The healer picker hides the view. Once the sub-state is Normal again, this re-shows the
        // view when a talk result is on top, which lets the base class start its wait and finish
        // the turn.
        if (m_damageApologyDemandState != DamageApologyDemandState.ChooseHealer && !m_demandViewer.isVisible && Demon.TopResultIsOfType<TalkResult>()) {
            m_demandViewer.Show();
        }
    }
    protected override void ProcessPlayerResponse(int selectedOption) {
        switch (selectedOption) {
            case 0:
                ResolveOfferMagicHealing();
                break;
            case 1:
                ResolveOfferHealStone();
                break;
            case 2:
                ResolveApology();
                break;
            case 3:
                ResolveBlame();
                break;
            case 4:
                ResolveThreaten();
                break;
        }
    }

    // RESOLVERS

    protected void ResolveOfferMagicHealing() {
        // Only changes the sub-state. The demand stays in AwaitingPlayerResponse, so
        // _Process_AwaitingPlayerResponse polls the picker on later frames.
        SetDamageApologyDemandState(DamageApologyDemandState.ChooseHealer);
    }
    protected void ResolveOfferHealStone() {
        Consumable healStone = null;
        if (m_player.inventory != null) {
            healStone = m_player.inventory.FindItemByName("heal stone") as Consumable;
        }
        // Success needs a heal stone that is found as a Consumable and has a quantity above zero;
        // one stone is then removed.
        if (healStone != null && m_player.inventory.GetQuantityOfItem(healStone) > 0) {
            m_responseType = DialogueType.DamageApologyDemandHealStoneAccepted;
            m_demandResult = DemandResult.Success;
            m_player.inventory.DeleteItem(healStone);
        } else {
            // Offering a stone the player lacks is a critical failure, and the missing item is
            // noted in the shared history once, without duplicates.
            m_responseType = DialogueType.DamageApologyDemandHealStoneFakeOut;
            m_demandResult = DemandResult.CriticalFailure;
            if (!m_historyStrings.Contains("NoItem: heal stone")) {
                m_historyStrings.AddLast("NoItem: heal stone");
            }
        }
        SetDemandState(DemandState.EnemyResponse);
    }
    protected void ResolveApology() {
        // Dice roll to avoid apology
        int apologyAvoidance = 50;

        // Health Bias
        if (m_enemy.damageable.percentHealth <= 40) {
            // At 40 percent current health or below, the base 50 drops to 0, so only the vitality
            // and pacifist bonuses can leave any chance of acceptance.
            apologyAvoidance -= 50;
        }

        // Vitality Bias
        if (m_enemy.attributes != null) {
            // Multiplying by 100 compares vitality with 0.8 times the level without fractions. At
            // level 10, vitality 8 gives 800 <= 800 and adds 25; vitality 13 gives 1300 >= 1250
            // and subtracts 25.
            if ((m_enemy.attributes.GetPrimaryStatBase(PrimaryStat.Vitality) * 100) <= (m_enemy.attributes.currentLevel * 80)) {
                apologyAvoidance += 25;
            }
            if ((m_enemy.attributes.GetPrimaryStatBase(PrimaryStat.Vitality) * 100) >= (m_enemy.attributes.currentLevel * 125)) {
                apologyAvoidance -= 25;
            }
        }

        // Ability Bias
        if (m_enemy.abilitySet != null && m_enemy.abilitySet.isFullPacifist) {
            apologyAvoidance += 25;
        }
        
        
        // Random.Range with int arguments returns 1 to 100 inclusive, so the threshold acts as a
        // percent chance of acceptance. For example, 50 + 25 for a pacifist gives 75, accepted on
        // rolls 1 to 75. A value of 0 or less never accepts, and 100 or more always does.
        if (Random.Range(1, 101) <= apologyAvoidance) {
            m_responseType = DialogueType.DamageApologyDemandApologyAccepted;
            m_demandResult = DemandResult.None;
            SetDemandState(DemandState.EnemyResponse);
        } else {
            m_responseType = DialogueType.DamageApologyDemandApologyRejected;
            m_demandResult = DemandResult.Failure;
            SetDemandState(DemandState.EnemyResponse);
        }
    }
    protected void ResolveBlame() {
        // Dice roll to avoid blame
        int blameAvoidance = 50;

        // Health Bias
        if (m_enemy.damageable.basePercentHealth <= 40) {
            // A base health percentage at or below 40 cancels the starting 50.
            blameAvoidance -= 50;
        }

        // Vitality Bias
        if (m_enemy.attributes != null) {
            // This vitality bias is the reverse of the apology roll: low vitality for the level
            // lowers acceptance, and high vitality raises it.
            if ((m_enemy.attributes.GetPrimaryStatBase(PrimaryStat.Vitality) * 100) <= (m_enemy.attributes.currentLevel * 80)) {
                blameAvoidance -= 25;
            }
            if ((m_enemy.attributes.GetPrimaryStatBase(PrimaryStat.Vitality) * 100) >= (m_enemy.attributes.currentLevel * 125)) {
                blameAvoidance += 25;
            }
        }

        // Ability Bias
        if (m_enemy.abilitySet != null && !m_enemy.abilitySet.isFullPacifist) {
            // Adds 25 only for an enemy that has an ability set and is not a full pacifist.
            // Example: a healthy enemy at level 10 with vitality 13 that is not a pacifist gets 50
            // + 25 + 25 = 100 and always accepts.
            blameAvoidance += 25;
        }
        
        
        if (Random.Range(1, 101) <= blameAvoidance) {
            m_responseType = DialogueType.DamageApologyDemandBlameAccepted;
            m_demandResult = DemandResult.None;
            SetDemandState(DemandState.EnemyResponse);
        } else {
            m_responseType = DialogueType.DamageApologyDemandBlameRejected;
            m_demandResult = DemandResult.Failure;
            SetDemandState(DemandState.EnemyResponse);
        }
    }
    /// <summary>
    /// Higher means more likely to succeed. Each visible character who is not disabled and not at
    /// 40 percent base health or lower moves the chance by 25 points: down for the enemy's friends,
    /// up for those hostile to it. Failure is a TotalFailure.
    /// </summary>
    protected void ResolveThreaten() {
        // Dice roll to avoid threatening
        int threatenSuccess = 50;

        // Health Bias
        if (m_enemy.damageable.basePercentHealth <= 40) {
            // From the base of 50, an enemy at 40 percent base health or less adds 25 here, and a
            // full pacifist adds 25 more below.
            threatenSuccess += 25;
        }

        // Ability Bias
        if (m_enemy.abilitySet != null && m_enemy.abilitySet.isFullPacifist) {
            threatenSuccess += 25;
        }

        // Support Bias
        if (m_enemy.sightTracker != null) {
            // Worked example: a pacifist enemy at 30 percent base health that sees two fit
            // friendly characters and one fit hostile one gets 50 + 25 + 25 - 50 + 25 = 75.
            foreach (Character character in m_enemy.sightTracker.GetAllVisibleCharacters()) {
                // The enemy can appear among its own visible characters, so it is skipped before
                // any reaction is read.
                if (character == m_enemy) {
                    continue;
                }
                if (character.enchantable != null && character.enchantable.AnyDisablingEnchantment()) {
                    continue;
                }
                if (character.damageable != null && character.damageable.basePercentHealth <= 40) {
                    continue;
                }
                // Reactions other than Friendly or Hostile leave the threshold unchanged.
                if (character.GetReaction(m_enemy) == Reaction.Friendly) {
                    threatenSuccess -= 25;
                } else if (character.GetReaction(m_enemy) == Reaction.Hostile) {
                    threatenSuccess += 25;
                }
            }
        }
        
        // A threshold of 100 or more always succeeds. A success gives a full Success result, and a
        // failure gives TotalFailure rather than the plain Failure of the apology and blame rolls.
        if (Random.Range(1, 101) <= threatenSuccess) {
            m_responseType = DialogueType.DamageApologyDemandThreatenSuccess;
            m_demandResult = DemandResult.Success;
            SetDemandState(DemandState.EnemyResponse);
        } else {
            m_responseType = DialogueType.DamageApologyDemandThreatenFailure;
            m_demandResult = DemandResult.TotalFailure;
            SetDemandState(DemandState.EnemyResponse);
        }


    }

    // SETTERS

    protected void SetDamageApologyDemandState(DamageApologyDemandState newState) {
        // Assigns the new sub-state first, then runs its entry action. Entering Normal does
        // nothing, so callers that leave ChooseHealer must show the demand view again themselves.
        m_damageApologyDemandState = newState;
        switch(m_damageApologyDemandState) {
            case DamageApologyDemandState.Normal:
                break;
            case DamageApologyDemandState.ChooseHealer:
                m_demandViewer.Hide();
                // Candidates are the player character first, then each active party member, in the
                // order that actives yields them.
                List<Character> associates = new List<Character>();
                associates.Add((Character)Demon.player);
                foreach (Character character in Demon.player.actives) {
                    associates.Add(character);
                }
                // The prompt and request type ask for a character with healing usable on others,
                // and the outcome is read back in _Process_AwaitingPlayerResponse.
                m_characterSelectRequest.Initialize(associates, "Who will help? (Required: Any Healing ability usable on others.)", CharacterSelectRequestType.ProvideHealing);                
                break;
        }
    }

    // HELPER CLASSES
    protected enum DamageApologyDemandState {
        /// <summary>
        /// Normal is the plain option menu; ChooseHealer means the healer picker is open and the
        /// demand view is hidden.
        /// </summary>
        Normal,
        ChooseHealer
    }
}
