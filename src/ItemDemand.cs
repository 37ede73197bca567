/*
 * Runs an enemy's demand for one configured item, letting the player hand it over, claim to have
 * none, or refuse. The three option strings are listed in the order ProcessPlayerResponse indexes
 * them, and each resolution sets m_responseType and m_demandResult before moving to the enemy
 * response state. A history tag built from the item's message name records that the player claimed
 * or was shown to have none, and _IsValid rejects the demand once that tag is present.
 */
using UnityEngine;
using System.Collections.Generic;

#region Item demand
[AddComponentMenu("Entity/Components/Demand/Item Demand")]
public class ItemDemand : Demand
{
    #region Serialized fields

    /// <summary>
    /// When true, the enemy uses rare dialogue, thanks more warmly, believes a zero claim more
    /// easily and may let a refusal pass.
    /// </summary>
    [SerializeField]
    private bool m_consideredRare = false;

    [SerializeField]
    private Item m_desiredItem = null;

    #endregion

    #region Instance fields

    protected DialogueType m_responseType = DialogueType.ItemDemand;

    #endregion

    #region Inherited members

    protected override bool isUniqueType
    {
        get { return false; }
    }

    /// <summary>
    /// Tag written by both the fake-out and the zero claim; built from the item's message name so
    /// each item has its own.
    /// </summary>
    protected string noItemTag
    {
        get { return "NoItem: " + m_desiredItem.messageName; }
    }

    protected override string GetEnemyDemandText()
    {
        string demandString = string.Empty;

        string[] itemNameVar = new string[] { m_desiredItem.messageName };
        if (m_consideredRare)
        {
            demandString = m_enemy.personality.GetDialogueString(DialogueType.ItemDemandRare, itemNameVar);
        }
        else
        {
            demandString = m_enemy.personality.GetDialogueString(DialogueType.ItemDemand, itemNameVar);
        }
        return demandString;
    }

    protected override string GetEnemyResponseText()
    {
        string[] itemNameVar = new string[] { m_desiredItem.messageName };

        return m_enemy.personality.GetDialogueString(m_responseType, itemNameVar);
    }

    protected override List<string> GetPlayerOptionsText()
    {
        List<string> options = new List<string>();

        options.Add("Hand over a " + m_desiredItem.messageName + " (you have " + m_player.inventory.GetQuantityOfItem(m_desiredItem) + ".)");
        options.Add("Say you don't have one.");
        options.Add("Refuse.");

        return options;
    }

    /// <summary>
    /// Even without the tag, a player who owns none of the item has this demand rejected half the
    /// time, since Random.Range(0, 2) yields 0 or 1.
    /// </summary>
    protected override bool _IsValid(Player player, Entity enemy, LinkedList<string> historyStrings)
    {
        if (historyStrings.Contains(noItemTag))
        {
            return false;
        }

        if (player.inventory.GetQuantityOfItem(m_desiredItem) <= 0 && Random.Range(0, 2) <= 0)
        {
            return false;
        }

        return true;
    }

    protected override void ProcessPlayerResponse(int selectedOption)
    {
        switch (selectedOption)
        {
            case 0: ResolveGiving(); break;
            case 1: ResolveClaimZero(); break;
            case 2: ResolveRefusal(); break;
        }
    }

    #endregion

    #region Resolutions

    /// <summary>
    /// Handing over with none in the inventory is a fake-out: a plain failure that still adds the
    /// tag.
    /// </summary>
    protected void ResolveGiving()
    {
        // Check for fakeout
        if (m_player.inventory.GetQuantityOfItem(m_desiredItem) <= 0)
        {
            m_demandResult = DemandResult.Failure;
            m_responseType = DialogueType.ItemDemandFakeOut;
            if (!m_historyStrings.Contains(noItemTag))
            {
                m_historyStrings.AddLast(noItemTag);
            }
        }

        // Yes, got piece
        else
        {
            // The item is only removed here; the rare flag then decides between CriticalSuccess
            // and Success.
            m_player.inventory.DeleteItem(m_desiredItem);

            if (m_consideredRare)
            {
                m_demandResult = DemandResult.CriticalSuccess;
                m_responseType = DialogueType.ItemDemandWowThanks;
            }
            else
            {
                m_demandResult = DemandResult.Success;
                m_responseType = DialogueType.ItemDemandThanks;
            }
        }

        // Finish
        SetDemandState(DemandState.EnemyResponse);
    }

    /// <summary>
    /// Belief chance comes from reputation, then quantity, then rarity: at Neutral (60) holding 3
    /// the chance is 60 - 50 = 10, or 35 if rare; holding none adds 40, so the claim is always
    /// believed; holding 1 leaves the reputation value. A level outside the five cases starts from
    /// 0.
    /// </summary>
    protected void ResolveClaimZero()
    {
        // Base chance of success
        int successChance = 0;
        switch (m_reputationCheckResult.reputationLevel)
        {
            case ReputationLevel.VeryBad: successChance = 25; break;
            case ReputationLevel.Bad: successChance = 45; break;
            case ReputationLevel.Neutral: successChance = 60; break;
            case ReputationLevel.Good: successChance = 75; break;
            case ReputationLevel.VeryGood: successChance = 90; break;
        }

        // Modify based on quantity
        int quantityCount = m_player.inventory.GetQuantityOfItem(m_desiredItem);
        if (quantityCount == 0)
        {
            successChance += 40;
        }
        else if (quantityCount >= 2)
        {
            successChance -= ((quantityCount - 1) * 25);
        }

        // Rare item nets more success
        if (m_consideredRare)
        {
            successChance += 25;
        }

        // Check to see if lie believed
        if (Random.Range(1, 101) <= successChance)
        {
            // Believed
            m_demandResult = DemandResult.None;

            // Rare response
            if (m_consideredRare)
            {
                m_responseType = DialogueType.ItemDemandBelievesZeroClaimRare;
            }

            // Normal response
            else
            {
                m_responseType = DialogueType.ItemDemandBelievesZeroClaim;
            }
        }
        else
        {
            // Disbelieved
            m_responseType = DialogueType.ItemDemandThinksYouLied;
            m_demandResult = DemandResult.CriticalFailure;
        }

        // Finish
        if (!m_historyStrings.Contains(noItemTag))
        {
            // The tag is added whether or not the lie was believed, so _IsValid rejects this
            // demand afterwards.
            m_historyStrings.AddLast(noItemTag);
        }
        SetDemandState(DemandState.EnemyResponse);
    }

    protected void ResolveRefusal()
    {
        // Rare
        if (m_consideredRare && Random.Range(1, 101) <= 50)
        {
            // Refusing a rare demand gives a neutral result half the time; otherwise, and always
            // for common items, it is a failure.
            m_demandResult = DemandResult.None;
            m_responseType = DialogueType.ItemDemandRareRefusal;
        }

        // Normal
        else
        {
            m_demandResult = DemandResult.Failure;
            m_responseType = DialogueType.ItemDemandRefusal;
        }
        SetDemandState(DemandState.EnemyResponse);
    }

    #endregion
}
#endregion
