/*
 * Runs an enemy's demand that the player give up current health, letting the player accept, offer
 * a heal stone, claim to be sick or refuse. _Initialize rolls the cost and resets the per-demand
 * flags. GetPlayerOptionsText lists the four choices in the order ProcessPlayerResponse indexes
 * them. Each Resolve method sets m_responseType and m_demandResult and then moves to the enemy
 * response state, except that a refused excuse sets a HealthDemandState and returns to awaiting a
 * player response, which GetEnemyDemandText uses to pick the re-prompt line. Tags added to
 * m_historyStrings carry outcomes forward, and _IsValid reads the sick tag to rule this demand
 * out.
 */
using UnityEngine;
using System.Collections.Generic;

#region Health demand
[AddComponentMenu("Entity/Components/Demand/Health Demand")]
public class HealthDemand : Demand
{
    /// <summary>
    /// History tag written when the enemy accepts a sickness excuse; while it is present _IsValid
    /// rejects this demand.
    /// </summary>
    protected const string k_playerSickTag = "PlayerSick";

    /// <summary>
    /// Selects which demand line GetEnemyDemandText shows; a refused excuse sets NoHealStone or
    /// IgnoreSick before the player is asked again.
    /// </summary>
    protected enum HealthDemandState
    {
        Normal,
        NoHealStone,
        IgnoreSick
    }

    #region Serialized fields

    /// <summary>
    /// Percentage of the enemy's base maximum health used as the cost before variance is applied.
    /// </summary>
    [SerializeField]
    protected int m_baseHealthPercentage = 20;

    /// <summary>
    /// Symmetric spread around m_baseHealthPercentage; with 20 and 5 the rolled percentage falls
    /// anywhere from 15 to 25.
    /// </summary>
    [SerializeField]
    protected int m_healthPercentageVariance = 5;

    /// <summary>
    /// When false, a heal stone offer is turned down without checking the inventory and the player
    /// is prompted again.
    /// </summary>
    [SerializeField]
    protected bool m_healStoneAcceptable = true;

    /// <summary>
    /// Enables passing the player's infection or poison to the enemy on payment, and lets a
    /// genuinely ill player's sickness claim be believed.
    /// </summary>
    [SerializeField]
    protected bool m_contaminationPossible = false;

    #endregion

    #region Instance fields

    /// <summary>
    /// Set when a sickness claim is turned down; afterwards a second claim always fails, a heal
    /// stone offer fails half the time, and refusing counts as whiny.
    /// </summary>
    protected bool m_alreadyClaimedSick = false;
    /// <summary>
    /// Set when a heal stone offer is turned down; afterwards a second offer always fails, a
    /// sickness claim fails half the time, and refusing counts as whiny.
    /// </summary>
    protected bool m_alreadyOfferedHealStone = false;

    /// <summary>
    /// Health cost rolled in _Initialize and shown in the accept option.
    /// </summary>
    protected int m_demandAmount = 0;
    protected HealthDemandState m_healthDemandState = HealthDemandState.Normal;
    /// <summary>
    /// Dialogue chosen by the last resolution and returned by GetEnemyResponseText.
    /// </summary>
    protected DialogueType m_responseType = DialogueType.HealthDemand;

    #endregion

    #region Inherited members

    protected override bool isUniqueType
    {
        get { return false; }
    }

    protected override string GetEnemyDemandText()
    {
        switch (m_healthDemandState)
        {
            case HealthDemandState.Normal: return m_enemy.personality.GetDialogueString(DialogueType.HealthDemand);
            case HealthDemandState.NoHealStone: return m_enemy.personality.GetDialogueString(DialogueType.HealthDemandNoHealStone);
            case HealthDemandState.IgnoreSick: return m_enemy.personality.GetDialogueString(DialogueType.HealthDemandIgnoreSick);
        }

        // Fallback for any state value without a case above.
        return m_enemy.personality.GetDialogueString(DialogueType.HealthDemand);
    }

    protected override string GetEnemyResponseText()
    {
        return m_enemy.personality.GetDialogueString(m_responseType);
    }

    /// <summary>
    /// The order of these entries must match the indices handled in ProcessPlayerResponse.
    /// </summary>
    protected override List<string> GetPlayerOptionsText()
    {
        List<string> options = new List<string>();

        options.Add("Accept. (Cost: " + m_demandAmount + " HP.)");
        // Without an inventory the heal stone count is shown as zero instead of being queried.
        if (m_player.inventory != null)
        {
            options.Add("Offer a heal stone instead. (You have " + m_player.inventory.GetQuantityOfItem(m_player.inventory.FindItemByName("heal stone")) + ".)");
        }
        else
        {
            options.Add("Offer a heal stone instead. (You have 0.)");
        }

        options.Add("Say you aren't feeling well.");
        options.Add("Refuse.");

        return options;
    }

    /// <summary>
    /// Resets the excuse flags and demand state, then rolls the cost.
    /// </summary>
    protected override void _Initialize()
    {
        // Reset vars
        m_alreadyClaimedSick = false;
        m_alreadyOfferedHealStone = false;
        m_healthDemandState = HealthDemandState.Normal;

        // Calc demand amount
        int modifiedHealthPercentage = m_baseHealthPercentage + Random.Range(m_healthPercentageVariance * -1, m_healthPercentageVariance + 1);
        // Random.Range with int arguments excludes its upper bound, hence the +1 so the top of the
        // variance can be rolled; the percentage is then taken of the enemy's base maximum health,
        // not the player's.
        m_demandAmount = m_enemy.damageable.GetPercentOfBaseMaximumHealth(modifiedHealthPercentage);

        // Cap demand so it doesn't kill
        if (m_demandAmount >= m_player.damageable.health)
        {
            // Keeps the player at 1 health or more: a 30 point demand against 25 health becomes
            // 24. _IsValid already rules out a player at 1 health, where this would give 0.
            m_demandAmount = m_player.damageable.health - 1;
        }
    }

    /// <summary>
    /// Rejects the demand after an accepted sickness excuse, when the player has no damageable, or
    /// when the player is at 1 health.
    /// </summary>
    protected override bool _IsValid(Player player, Entity enemy, LinkedList<string> historyStrings)
    {
        if (historyStrings.Contains(k_playerSickTag))
        {
            return false;
        }

        if (player.damageable == null)
        {
            return false;
        }
        if (player.damageable.health == 1)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Indices follow the option list from GetPlayerOptionsText; any other value leaves the demand
    /// unchanged.
    /// </summary>
    protected override void ProcessPlayerResponse(int selectedOption)
    {
        switch (selectedOption)
        {
            case 0: ResolveGiving(); break;
            case 1: ResolveOfferHealStone(); break;
            case 2: ResolveClaimSick(); break;
            case 3: ResolveRefusal(); break;
        }
    }

    #endregion

    #region Resolutions

    /// <summary>
    /// Damage is applied first, so the health == 1 check further down sees the value after payment.
    /// </summary>
    protected void ResolveGiving()
    {
        // Apply effect
        m_player.damageable.Damage(m_enemy, m_demandAmount, false, true);

        // Determine immunity
        if (m_contaminationPossible &&
            m_player.enchantable != null &&
            m_enemy.enchantable != null &&
            (
            (m_player.enchantable.HasEnchantment(EnchantmentType.Infection) ||
            m_player.enchantable.poisonLevel > 0) &&
            (m_enemy.resistances == null ||
            m_enemy.resistances.GetResistanceLevel(ResistanceType.Body) != ResistanceLevel.Immune)
            ))
        {
            // Contamination needs the setting, enchantable components on both sides, an infected
            // or poisoned player, and an enemy with no resistances or a Body resistance other than
            // Immune; each condition the player has is passed on with an argument of 50.
            if (m_player.enchantable.HasEnchantment(EnchantmentType.Infection))
            {
                m_enemy.enchantable.ApplyEnchantment(EnchantmentType.Infection, m_player, 50);
            }
            if (m_player.enchantable.poisonLevel > 0)
            {
                // Poison levels 1 to 3 map to the three poison tiers; any other level passes no
                // poison.
                switch (m_player.enchantable.poisonLevel)
                {
                    case 1: m_enemy.enchantable.ApplyEnchantment(EnchantmentType.Poison, m_player, 50); break;
                    case 2: m_enemy.enchantable.ApplyEnchantment(EnchantmentType.PoisonPlus, m_player, 50); break;
                    case 3: m_enemy.enchantable.ApplyEnchantment(EnchantmentType.PoisonPlusPlus, m_player, 50); break;
                }
            }

            // Finish
            m_responseType = DialogueType.HealthDemandContamFlavor;
            // Contamination counts as a critical failure and returns early, skipping the flavor
            // rolls.
            m_demandResult = DemandResult.CriticalFailure;
            SetDemandState(DemandState.EnemyResponse);

            return;
        }

        // Determine response flavor
        if (m_player.damageable.health == 1)
        {
            // Yikes
            m_responseType = DialogueType.HealthDemandToTheLimit;
            // Reached when the payment left the player at exactly 1 health, as happens when
            // _Initialize capped the cost.
            m_demandResult = DemandResult.CriticalSuccess;
        }
        else
        {
            // Enemy just wants to hurt you
            int goodFlavorChance = 0;
            // Chances are percentages compared against rolls of 1 to 100; both stay 0 if either
            // side lacks attributes, which always gives the normal flavor.
            int badFlavorChance = 0;
            if (m_player.attributes != null && m_enemy.attributes != null)
            {
                if (m_player.attributes.currentLevel >= m_enemy.attributes.currentLevel)
                {
                    // Player level 7 against enemy level 5 gives 20 + 10 = 30; equal levels give
                    // 20.
                    goodFlavorChance = 20 + 5 * (m_player.attributes.currentLevel - m_enemy.attributes.currentLevel);
                }
                else
                {
                    // Each level the enemy is above adds 20, capped at 50 below: a 2 level gap
                    // gives 40, a 3 level gap gives 60 and then 50.
                    badFlavorChance = 20 * (m_enemy.attributes.currentLevel - m_player.attributes.currentLevel);
                    badFlavorChance = Mathf.Min(50, badFlavorChance);
                }
            }

            // Determine flavor
            if (Random.Range(1, 101) <= goodFlavorChance)
            {
                // Good flavor
                m_responseType = DialogueType.HealthDemandGoodFlavor;
                m_demandResult = DemandResult.CriticalSuccess;
            }
            else if (Random.Range(1, 101) <= badFlavorChance)
            {
                // Bad flavor
                m_responseType = DialogueType.HealthDemandBadFlavor;
                // The bad roll is separate from the good one and only made when that failed; when
                // the player's level is at least the enemy's, badFlavorChance is 0 and this branch
                // cannot be taken.
                m_demandResult = DemandResult.None;
            }

            // Normal flavor
            else
            {
                m_responseType = DialogueType.HealthDemandNormalFlavor;
                m_demandResult = DemandResult.Success;
            }
        }

        // Finish
        SetDemandState(DemandState.EnemyResponse);
    }

    /// <summary>
    /// The fake-out check comes first: once the history holds the heal stone no-item tag, any offer
    /// is a total failure regardless of the other flags.
    /// </summary>
    protected void ResolveOfferHealStone()
    {
        // Check for fakeout
        if (m_historyStrings.Contains("NoItem: heal stone"))
        {
            // Fail
            m_responseType = DialogueType.HealthDemandBigFatHealStoneLie;
            m_demandResult = DemandResult.TotalFailure;
            SetDemandState(DemandState.EnemyResponse);    
        }

        // Check for repetition
        else if (m_alreadyOfferedHealStone || (m_alreadyClaimedSick && Random.Range(1, 101) <= 50))
        {
            // Fail
            m_responseType = DialogueType.HealthDemandTooMuchWhining;
            // A repeated offer always fails; a first offer after a refused sickness claim fails on
            // a roll of 1 to 50, half the time.
            m_demandResult = DemandResult.CriticalFailure;
            SetDemandState(DemandState.EnemyResponse);
        }

        else
        {
            // Check for wrong heal stone type
            if (m_healStoneAcceptable)
            {
                // Check for item
                Consumable healstone = null;
                // The stone is found by name and must be a Consumable; a missing inventory or any
                // other item type is treated as having none.
                if (m_player.inventory != null)
                {
                    healstone = m_player.inventory.FindItemByName("heal stone") as Consumable;
                }
                if (healstone != null && m_player.inventory.GetQuantityOfItem(healstone) > 0)
                {
                    // Success
                    m_responseType = DialogueType.HealthDemandHealStoneAccepted;
                    m_demandResult = DemandResult.Success;
                    m_player.inventory.DeleteItem(healstone);
                }
                else
                {
                    // Fakeout
                    m_responseType = DialogueType.HealthDemandHealStoneFakeOut;
                    // Offering a stone the player lacks is a fake-out; the tag is recorded once,
                    // so a later offer takes the total-failure branch above.
                    m_demandResult = DemandResult.Failure;
                    if (!m_historyStrings.Contains("NoItem: heal stone"))
                    {
                        m_historyStrings.AddLast("NoItem: heal stone");
                    }
                }
                SetDemandState(DemandState.EnemyResponse);
            }

            // Refusal
            else
            {
                // Turned down because stones are not accepted: the enemy re-prompts with the
                // no-heal-stone line, and the flag makes a second offer fail.
                m_healthDemandState = HealthDemandState.NoHealStone;
                SetDemandState(Demand.DemandState.AwaitingPlayerResponse);
                m_alreadyOfferedHealStone = true;
            }
        }
    }

    /// <summary>
    /// Mirrors the heal stone repetition rule: a second claim always fails, and a first claim after
    /// a refused heal stone offer fails half the time.
    /// </summary>
    protected void ResolveClaimSick()
    {
        // Check for repetition
        if (m_alreadyClaimedSick || (m_alreadyOfferedHealStone && Random.Range(1, 101) <= 50))
        {
            // Fail
            m_responseType = DialogueType.HealthDemandTooMuchWhining;
            m_demandResult = DemandResult.CriticalFailure;
            SetDemandState(DemandState.EnemyResponse);
        }

        else
        {
            // Check for verified contamination
            if (m_contaminationPossible &&
            m_player.enchantable != null &&
            (
            m_player.enchantable.HasEnchantment(EnchantmentType.Infection) ||
            m_player.enchantable.poisonLevel > 0
            ))
            {
                // Genuine illness (contamination enabled and the player infected or poisoned) is
                // always believed; the 50% roll only picks between a thankful Success and a plain
                // None result.
                if (Random.Range(1, 101) <= 50)
                {
                    m_responseType = DialogueType.HealthDemandThanksForSickExcuse;
                    m_demandResult = DemandResult.Success;
                }
                else
                {
                    m_responseType = DialogueType.HealthDemandAcceptSickExcuse;
                    m_demandResult = DemandResult.None;
                }

                // Finish process
                if (!m_historyStrings.Contains(k_playerSickTag))
                {
                    // The tag makes _IsValid reject this demand afterwards.
                    m_historyStrings.AddLast(k_playerSickTag);
                }
                SetDemandState(DemandState.EnemyResponse);
            }

            // Else random
            else
            {
                // Lower health raises the odds: at a basePercentHealth of 40 the chance is 35,
                // infection adds 25 and each poison level 25 more, so infection plus poison level
                // 2 reaches 110 and always succeeds.
                int acceptChance = 75 - m_player.damageable.basePercentHealth;
                if (m_player.enchantable != null)
                {
                    if (m_player.enchantable.HasEnchantment(EnchantmentType.Infection))
                    {
                        acceptChance += 25;
                    }
                    acceptChance += 25 * m_player.enchantable.poisonLevel;
                }

                if (Random.Range(1, 101) <= acceptChance)
                {
                    // Success
                    m_responseType = DialogueType.HealthDemandAcceptSickExcuse;
                    m_demandResult = DemandResult.None;
                    if (!m_historyStrings.Contains(k_playerSickTag))
                    {
                        m_historyStrings.AddLast(k_playerSickTag);
                    }
                    SetDemandState(DemandState.EnemyResponse);
                }

                // Refusal
                else
                {
                    // Turned down: the enemy re-prompts with the ignore-sick line, and the flag
                    // makes later excuses and refusal count against the player.
                    m_healthDemandState = HealthDemandState.IgnoreSick;
                    SetDemandState(Demand.DemandState.AwaitingPlayerResponse);
                    m_alreadyClaimedSick = true;
                }
            }
        }
    }

    protected void ResolveRefusal()
    {
        // Refusing after either excuse was turned down is a critical failure instead of a plain
        // failure.
        if (m_alreadyClaimedSick || m_alreadyOfferedHealStone)
        {
            m_responseType = DialogueType.HealthDemandWhinyRefusal;
            m_demandResult = DemandResult.CriticalFailure;
        }
        else
        {
            m_responseType = DialogueType.HealthDemandRefusal;
            m_demandResult = DemandResult.Failure;
        }
        SetDemandState(DemandState.EnemyResponse);
    }

    #endregion
}
#endregion
