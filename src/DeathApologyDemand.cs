/*
 * Handles an enemy's demand for amends after it has seen allies die. The demand is offered only
 * while the enemy is a TalkCaptureable with allyDeathsObserved above zero and no apology demand
 * has started on the shared history. The blood price is fixed from the enemy's base recycle gain
 * when the demand starts; it appears in the first option and is charged by ResolveOfferBloodPrice.
 * Each of the four answers settles in one step: the resolver picks a reply key and a result, then
 * switches the base class to its enemy-response state, which reads m_responseType at once. Ally
 * deaths shift every roll, and a rejected apology or blame takes a second roll that can escalate
 * into a harsh rejection.
 */
using System.Collections.Generic;
using UnityEngine;

[AddComponentMenu("Entity/Components/Demand/Death Apology Demand")]
public class DeathApologyDemand : Demand {

    // STATES
    protected int m_bloodPrice;

    // INTERNAL
    protected DialogueType m_responseType = DialogueType.DeathApologyDemand;

    // OVERRIDES

    protected override bool isUniqueType {
        get {
            return true;
        }
    }

    protected override string GetEnemyDemandText() {
        return m_enemy.personality.GetDialogueString(DialogueType.DeathApologyDemand);
    }
    protected override string GetEnemyResponseText() {
        // m_responseType starts as the plain demand key and is overwritten by a resolver before
        // the enemy-response state reads it here.
        return m_enemy.personality.GetDialogueString(m_responseType);
    }
    protected override List<string> GetPlayerOptionsText() {
        var strings = new List<string>();
        // Option order must match ProcessPlayerResponse: 0 is the blood price, 1 the apology, 2
        // blame and 3 the threat.
        strings.Add("Offer a blood price of " + m_bloodPrice + " C.");
        strings.Add("Give an apology.");
        strings.Add("Blame it on the heat of battle.");
        strings.Add("Threaten further violence.");
        return strings;
    }
    protected override void _Initialize() {
        // This is the same tag the damage apology demand uses, so starting either demand blocks
        // both for the rest of this history.
        m_historyStrings.AddLast("ApologyRequested");
        if (m_enemy.damageable != null) {
            // The price is fixed here for the whole demand; an enemy without a damageable sets it
            // to 0.
            m_bloodPrice = m_enemy.damageable.baseRecycleGain;
        } else {
            m_bloodPrice = 0;
        }
    }
    protected override bool _IsValid(Player player, Entity enemy, LinkedList<string> historyStrings) {
        if (historyStrings.Contains("ApologyRequested")) {
            return false;
        }
        var captureable = enemy.captureable as TalkCaptureable;
        if (captureable != null && captureable.allyDeathsObserved > 0) {
            return true;
        }
        return false;
    }
    protected override void ProcessPlayerResponse(int selectedOption) {
        switch (selectedOption) {
            case 0:
                ResolveOfferBloodPrice();
                break;
            case 1:
                ResolveApology();
                break;
            case 2:
                ResolveBlame();
                break;
            case 3:
                ResolveThreaten();
                break;
        }
    }

    // RESOLVERS

    protected void ResolveOfferBloodPrice() {
        // Paying is all-or-nothing. With enough currency the full price is deducted for a critical
        // success; with too little, nothing is taken and the offer becomes a critical-failure
        // fake-out. A price of 0 always succeeds.
        if (Demon.player.currency >= m_bloodPrice) {
            Demon.player.currency = Demon.player.currency - m_bloodPrice;
            m_responseType = DialogueType.DeathApologyDemandBloodPriceAccepted;
            m_demandResult = DemandResult.CriticalSuccess;
        } else {
            m_responseType = DialogueType.DeathApologyDemandBloodPriceFakeOut;
            m_demandResult = DemandResult.CriticalFailure;
        }
        SetDemandState(DemandState.EnemyResponse);
    }
    protected void ResolveApology() {
        // Dice roll to avoid apology
        int apologyAvoidance = 50;

        // Vitality Bias
        if (m_enemy.attributes != null) {
            // This is the same vitality test as in the other rolls: vitality at or below 0.8 times
            // the level adds 25, and at or above 1.25 times the level it subtracts 25.
            if ((m_enemy.attributes.GetPrimaryStatBase(PrimaryStat.Vitality) * 100) <= (m_enemy.attributes.currentLevel * 80)) {
                apologyAvoidance += 25;
            }
            if ((m_enemy.attributes.GetPrimaryStatBase(PrimaryStat.Vitality) * 100) >= (m_enemy.attributes.currentLevel * 125)) {
                apologyAvoidance -= 25;
            }
        }

        // Death Bias
        var captureable = m_enemy.captureable as TalkCaptureable;
        if (captureable != null && captureable.allyDeathsObserved > 0) {
            // Each observed ally death lowers acceptance by 10. Three deaths with no vitality bias
            // give 50 - 30 = 20, accepted on rolls 1 to 20.
            apologyAvoidance -= (10 * captureable.allyDeathsObserved);
        }
        
        
        if (Random.Range(1, 101) <= apologyAvoidance) {
            m_responseType = DialogueType.DeathApologyDemandApologyAccepted;
            m_demandResult = DemandResult.None;
            SetDemandState(DemandState.EnemyResponse);
        } else {
            // Dice roll to avoid extra severe rejection
            int severeAvoidance = -25;

            // Death Bias
            
            if (captureable != null && captureable.allyDeathsObserved > 0) {
                // The harsh-rejection chance is 25 per death minus 25. One death gives 0 and never
                // escalates; three deaths give 50, so half of those rejections are harsh.
                severeAvoidance += (25 * captureable.allyDeathsObserved);
            }


            if (Random.Range(1, 101) <= severeAvoidance) {
                m_responseType = DialogueType.DeathApologyDemandApologyHarshlyRejected;
                m_demandResult = DemandResult.CriticalFailure;
                SetDemandState(DemandState.EnemyResponse);
            } else {
                m_responseType = DialogueType.DeathApologyDemandApologyRejected;
                m_demandResult = DemandResult.Failure;
                SetDemandState(DemandState.EnemyResponse);
            }
        }
    }
    protected void ResolveBlame() {
        // Dice roll to avoid blame
        int blameAvoidance = 50;

        // Vitality Bias
        if (m_enemy.attributes != null) {
            if ((m_enemy.attributes.GetPrimaryStatBase(PrimaryStat.Vitality) * 100) <= (m_enemy.attributes.currentLevel * 80)) {
                blameAvoidance -= 25;
            }
            if ((m_enemy.attributes.GetPrimaryStatBase(PrimaryStat.Vitality) * 100) >= (m_enemy.attributes.currentLevel * 125)) {
                blameAvoidance += 25;
            }
        }

        // Ability Bias
        if (m_enemy.abilitySet != null && !m_enemy.abilitySet.isFullPacifist) {
            // A non-pacifist enemy makes blame more acceptable by 25. Example: two deaths, no
            // pacifism and no vitality bias give 50 + 25 - 20 = 55.
            blameAvoidance += 25;
        }
        
        // Death Bias
        var captureable = m_enemy.captureable as TalkCaptureable;
        if (captureable != null && captureable.allyDeathsObserved > 0) {
            blameAvoidance -= (10 * captureable.allyDeathsObserved);
        }
        
        
        if (Random.Range(1, 101) <= blameAvoidance) {
            m_responseType = DialogueType.DeathApologyDemandBlameAccepted;
            m_demandResult = DemandResult.None;
            SetDemandState(DemandState.EnemyResponse);
        } else {
            // Dice roll to avoid extra severe rejection
            int severeAvoidance = -25;

            // Death Bias
            
            if (captureable != null && captureable.allyDeathsObserved > 0) {
                // Escalation uses the same per-death formula as the rejected apology, so one death
                // never escalates.
                severeAvoidance += (25 * captureable.allyDeathsObserved);
            }


            if (Random.Range(1, 101) <= severeAvoidance) {
                m_responseType = DialogueType.DeathApologyDemandBlameHarshlyRejected;
                m_demandResult = DemandResult.CriticalFailure;
                SetDemandState(DemandState.EnemyResponse);
            } else {
                m_responseType = DialogueType.DeathApologyDemandBlameRejected;
                m_demandResult = DemandResult.Failure;
                SetDemandState(DemandState.EnemyResponse);
            }
        }
    }
    protected void ResolveThreaten() {
        // Dice roll to avoid threatening
        int threatenSuccess = 50;

        // Death Bias
        var captureable = m_enemy.captureable as TalkCaptureable;
        if (captureable != null && captureable.allyDeathsObserved > 0) {
            // Unlike the other answers, deaths help a threat, at 5 points each; four deaths add
            // 20.
            threatenSuccess += (5 * captureable.allyDeathsObserved);
        }

        // Ability Bias
        if (m_enemy.abilitySet != null && m_enemy.abilitySet.isFullPacifist) {
            threatenSuccess += 25;
        }

        // Support Bias
        if (m_enemy.sightTracker != null) {
            // The enemy itself, disabled characters and those at 40 percent base health or less
            // are skipped. Each remaining friendly character subtracts 25, and each hostile one
            // adds 25.
            foreach (Character character in m_enemy.sightTracker.GetAllVisibleCharacters()) {
                if (character == m_enemy) {
                    continue;
                }
                if (character.enchantable != null && character.enchantable.AnyDisablingEnchantment()) {
                    continue;
                }
                if (character.damageable != null && character.damageable.basePercentHealth <= 40) {
                    continue;
                }
                if (character.GetReaction(m_enemy) == Reaction.Friendly) {
                    threatenSuccess -= 25;
                } else if (character.GetReaction(m_enemy) == Reaction.Hostile) {
                    threatenSuccess += 25;
                }
            }
        }
        
        // A threshold of 100 or more always succeeds, and a failed threat returns TotalFailure.
        if (Random.Range(1, 101) <= threatenSuccess) {
            m_responseType = DialogueType.DeathApologyDemandThreatenSuccess;
            m_demandResult = DemandResult.Success;
            SetDemandState(DemandState.EnemyResponse);
        } else {
            m_responseType = DialogueType.DeathApologyDemandThreatenFailure;
            m_demandResult = DemandResult.TotalFailure;
            SetDemandState(DemandState.EnemyResponse);
        }


    }
}
