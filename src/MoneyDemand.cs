/*
 * Runs an enemy's demand for credits scaled by its level, with options to pay, haggle or refuse.
 * _Initialize rolls the starting amount and resets the haggle state. ResolveHaggle may lower the
 * amount and return to the prompt, and GetEnemyDemandText picks its line from how many haggles
 * succeeded or whether one was rejected. Paying without enough currency records a history tag that
 * makes _IsValid reject further money demands.
 */
using UnityEngine;
using System.Collections.Generic;

#region Money demand
[AddComponentMenu("Entity/Components/Demand/Money Demand")]
public class MoneyDemand : Demand
{
    #region Serialized fields

    /// <summary>
    /// Credits per enemy level before the random spread.
    /// </summary>
    [SerializeField]
    private int m_desiredAmount = 20;

    /// <summary>
    /// Percent chance that the first haggle succeeds; 0 or less means the enemy will not haggle at
    /// all.
    /// </summary>
    [SerializeField]
    private int m_baseHaggleChance = 50;

    #endregion

    #region Instance fields

    protected DialogueType m_responseType = DialogueType.MoneyDemand;

    /// <summary>
    /// Chance for the next haggle: starts at the base, drops to two thirds after one success, and
    /// to -1 after two so no roll can succeed.
    /// </summary>
    protected int m_actualHaggleChance = 0;
    /// <summary>
    /// Set when the first haggle fails; the re-prompt uses the rejected line and any further haggle
    /// fails.
    /// </summary>
    protected bool m_haggleRejected = false;
    protected int m_creditsDemanded = 0;
    protected int m_successfulHaggles = 0;

    #endregion

    #region Inherited members

    protected override bool isUniqueType
    {
        get { return false; }
    }

    protected string noMoneyTag
    {
        get { return "NoMoney"; }
    }

    protected override string GetEnemyDemandText()
    {
        string demandString = string.Empty;

        string[] creditsDemandedVar = new string[] { m_creditsDemanded.ToString() };
        // The rejected line takes priority over the haggle count.
        if (m_haggleRejected)
        {
            demandString = m_enemy.personality.GetDialogueString(DialogueType.MoneyDemandHaggleRejected, creditsDemandedVar);
        }
        else if (m_successfulHaggles == 0)
        {
            if (m_baseHaggleChance > 0)
            {
                demandString = m_enemy.personality.GetDialogueString(DialogueType.MoneyDemand, creditsDemandedVar);
            }
            else
            {
                demandString = m_enemy.personality.GetDialogueString(DialogueType.MoneyDemandWontHaggle, creditsDemandedVar);
            }
        }
        else if (m_successfulHaggles == 1)
        {
            demandString = m_enemy.personality.GetDialogueString(DialogueType.MoneyDemandLess, creditsDemandedVar);
        }
        else if (m_successfulHaggles >= 2)
        {
            demandString = m_enemy.personality.GetDialogueString(DialogueType.MoneyDemandMuchLess, creditsDemandedVar);
        }

        return demandString;
    }

    protected override string GetEnemyResponseText()
    {
        string[] creditsDemandedVar = new string[] { m_creditsDemanded.ToString() };
        return m_enemy.personality.GetDialogueString(m_responseType, creditsDemandedVar);
    }

    protected override List<string> GetPlayerOptionsText()
    {
        List<string> options = new List<string>();

        options.Add("Pay " + m_creditsDemanded + " C. (You have " + Demon.player.currency + " C.)");
        options.Add("Try haggling to lower the amount.");
        options.Add("Refuse.");

        return options;
    }

    protected override void _Initialize()
    {
        m_actualHaggleChance = m_baseHaggleChance;
        m_haggleRejected = false;

        // The amount is the desired amount times the enemy level, then scaled by a random 80 to
        // 120 percent with integer division: 20 at level 3 is 60, giving 48 to 72.
        m_creditsDemanded = 0;
        m_successfulHaggles = 0;
        if (m_enemy.attributes != null)
        {
            // Without enemy attributes the amount stays 0.
            m_creditsDemanded = m_desiredAmount * m_enemy.attributes.currentLevel;
        }

        // Rand up the request
        m_creditsDemanded = (m_creditsDemanded * Random.Range(80, 121)) / 100;
    }

    protected override bool _IsValid(Player player, Entity enemy, LinkedList<string> historyStrings)
    {
        if (historyStrings.Contains(noMoneyTag))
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
            case 1: ResolveHaggle(); break;
            case 2: ResolveRefusal(); break;
        }
    }

    #endregion

    #region Resolutions

    /// <summary>
    /// Falling short is a failure, or a total failure after successful haggling; either way the tag
    /// is added so _IsValid rejects later money demands.
    /// </summary>
    protected void ResolveGiving()
    {

        // Check to see if player has money
        if (Demon.player.currency < m_creditsDemanded)
        {
            // No money
            if (!m_historyStrings.Contains(noMoneyTag))
            {
                m_historyStrings.AddLast(noMoneyTag);
            }

            // Maybe flavor different based on haggling result
            if (m_successfulHaggles <= 0)
            {
                m_responseType = DialogueType.MoneyDemandGiveNotEnough;
                m_demandResult = DemandResult.Failure;
            }
            else
            {
                m_responseType = DialogueType.MoneyDemandGiveOutrage;
                m_demandResult = DemandResult.TotalFailure;
            }
            SetDemandState(DemandState.EnemyResponse);
        }

        // Has money, reduce
        else
        {
            // Subtract
            Demon.player.currency -= m_creditsDemanded;

            // Flavor maybe different based on haggling result
            if (m_successfulHaggles <= 0)
            {
                m_responseType = DialogueType.MoneyDemandGiveThanks;
            }
            else
            {
                m_responseType = DialogueType.MoneyDemandGiveHaggledThanks;
            }

            // Finish
            m_demandResult = DemandResult.Success;
            SetDemandState(DemandState.EnemyResponse);
        }
    }

    protected void ResolveHaggle()
    {
        // Check for no haggle stuff
        if (m_haggleRejected || m_baseHaggleChance <= 0)
        {
            m_responseType = DialogueType.MoneyDemandHaggleRepeatFail;
            m_demandResult = DemandResult.Failure;
            SetDemandState(DemandState.EnemyResponse);
        }

        // Check to see if haggling worked
        else
        {
            // With base 50, a first success cuts the amount to 70 to 80 percent (60 at 75 percent
            // becomes 45) and sets the next chance to 33; a second success cuts again and sets -1,
            // so a third attempt always fails with the multi-fail line.
            int random = Random.Range(1, 101);
            if (random <= m_actualHaggleChance)
            {
                // Success!
                m_successfulHaggles += 1;

                // Apply reduction
                m_creditsDemanded = (m_creditsDemanded * Random.Range(70, 81)) / 100;

                // Adjust fields for next haggle if we get there
                if (m_successfulHaggles == 1)
                {
                    m_actualHaggleChance = (m_baseHaggleChance * 2) / 3;
                }
                else if (m_successfulHaggles >= 2)
                {
                    m_actualHaggleChance = -1;
                }

                // Finish continue
                SetDemandState(DemandState.AwaitingPlayerResponse);
            }
            else
            {
                // Initial failure
                if (m_successfulHaggles == 0)
                {
                    // A failed first haggle does not end the demand; the player is asked again
                    // with the rejected line.
                    m_haggleRejected = true;
                    SetDemandState(DemandState.AwaitingPlayerResponse);
                }

                // Failed on a later haggle
                else
                {
                    m_responseType = DialogueType.MoneyDemandHaggleMultiFail;
                    m_demandResult = DemandResult.Failure;
                    SetDemandState(DemandState.EnemyResponse);
                }
            }
        }
    }

    /// <summary>
    /// A 50% roll decides whether the enemy gets angry. Without haggling a calm refusal is a
    /// neutral result and an angry one a failure; after haggling the post-haggle line is used with
    /// a failure or a critical failure.
    /// </summary>
    protected void ResolveRefusal()
    {
        // Check for fight demon
        bool bonusChance = false;
        int fightDemonRoll = Random.Range(1, 101);
        if (fightDemonRoll <= 50)
        {
            bonusChance = true;
        }

        if (m_successfulHaggles == 0)
        {
            if (bonusChance == false)
            {
                m_responseType = DialogueType.MoneyDemandRejectAccept;
                m_demandResult = DemandResult.None;
            }
            else
            {
                m_responseType = DialogueType.MoneyDemandRejectAnger;
                m_demandResult = DemandResult.Failure;
            }
        }
        else
        {
            m_responseType = DialogueType.MoneyDemandRejectPostHaggle;
            if (bonusChance == false)
            {
                m_demandResult = DemandResult.Failure;
            }
            else
            {
                m_demandResult = DemandResult.CriticalFailure;
            }
        }

        SetDemandState(DemandState.EnemyResponse);
    }

    #endregion
}
#endregion
