/*
 * Handles an enemy's demand that the player give their name, with the options identify, lie or
 * refuse. Each choice sets m_demandResult and m_responseType from what the enemy's reputation
 * check knows and from the reputation level, sometimes after a 50% roll. It then moves to the
 * enemy-response state, where GetEnemyResponseText reads the chosen dialogue type.
 */
using System.Collections.Generic;
using UnityEngine;

[AddComponentMenu("Entity/Components/Demand/Name Demand")]
public class NameDemand : Demand
{
	/// <summary>
	/// Starts as the demand dialogue itself; each resolve method replaces it before the response
	/// state is entered.
	/// </summary>
	protected DialogueType m_responseType = DialogueType.NameDemand;

	protected override bool isUniqueType
	{
		get
		{
			return true;
		}
	}

	protected override string GetEnemyDemandText()
	{
		return m_enemy.personality.GetDialogueString(DialogueType.NameDemand);
	}

	protected override string GetEnemyResponseText()
	{
		return m_enemy.personality.GetDialogueString(m_responseType);
	}

	protected override List<string> GetPlayerOptionsText()
	{
		List<string> list = new List<string>();
		list.Add("Identify yourself.");
		list.Add("Lie about your identity.");
		list.Add("Refuse.");
		return list;
	}

	protected override void ProcessPlayerResponse(int selectedOption)
	{
		// Indexes follow the order of GetPlayerOptionsText; any other index changes nothing.
		switch (selectedOption)
		{
		case 0:
			ResolveIdentification();
			break;
		case 1:
			ResolveLie();
			break;
		case 2:
			ResolveRefusal();
			break;
		}
	}

	protected void ResolveIdentification()
	{
		if (!m_reputationCheckResult.knowByName)
		{
			// An enemy who does not know the player by name reacts to an honest answer with a 50%
			// roll: Random.Range(1, 101) returns 1 to 100, so 50 of the 100 values succeed.
			if (Random.Range(1, 101) <= 50)
			{
				m_demandResult = DemandResult.Success;
				m_responseType = DialogueType.NameDemandGoodToMeetYou;
			}
			else
			{
				m_demandResult = DemandResult.None;
				m_responseType = DialogueType.NameDemandUnimpressed;
			}
			SetDemandState(DemandState.EnemyResponse);
			return;
		}
		// Identifying yourself upgrades the enemy's knowledge before the reputation level decides
		// the reply.
		m_reputationCheckResult.UpgradeKnowledge();
		// Outcomes rise with reputation. VeryBad gives a total failure, and Bad splits evenly
		// between no result and failure. Neutral and Good succeed, and VeryGood splits between
		// critical success and success.
		switch (m_reputationCheckResult.reputationLevel)
		{
		case ReputationLevel.VeryBad:
			m_demandResult = DemandResult.TotalFailure;
			m_responseType = DialogueType.NameDemandHonestButHated;
			break;
		case ReputationLevel.Bad:
			if (Random.Range(1, 101) <= 50)
			{
				m_demandResult = DemandResult.None;
				m_responseType = DialogueType.NameDemandHonestButUncertain;
			}
			else
			{
				m_demandResult = DemandResult.Failure;
				m_responseType = DialogueType.NameDemandHonestButDisliked;
			}
			break;
		case ReputationLevel.Neutral:
			m_demandResult = DemandResult.Success;
			m_responseType = DialogueType.NameDemandHonestAndKnown;
			break;
		case ReputationLevel.Good:
			m_demandResult = DemandResult.Success;
			m_responseType = DialogueType.NameDemandHonestAndKnown;
			break;
		case ReputationLevel.VeryGood:
			if (Random.Range(1, 101) <= 50)
			{
				m_demandResult = DemandResult.CriticalSuccess;
				m_responseType = DialogueType.NameDemandHonestAndLiked;
			}
			else
			{
				m_demandResult = DemandResult.Success;
				m_responseType = DialogueType.NameDemandHonestAndKnown;
			}
			break;
		}
		SetDemandState(DemandState.EnemyResponse);
	}

	protected void ResolveLie()
	{
		// Lying depends on whether the enemy knows the player on sight, not by name; an
		// unrecognised liar gets the same roll as an unknown honest answer.
		if (!m_reputationCheckResult.knowOnSight)
		{
			if (Random.Range(1, 101) <= 50)
			{
				m_demandResult = DemandResult.Success;
				m_responseType = DialogueType.NameDemandGoodToMeetYou;
			}
			else
			{
				m_demandResult = DemandResult.None;
				m_responseType = DialogueType.NameDemandUnimpressed;
			}
			SetDemandState(DemandState.EnemyResponse);
			return;
		}
		// Knowledge is not upgraded when lying. A recognised lie never succeeds, and the best
		// outcome, at VeryGood, is a 50% chance of no result.
		switch (m_reputationCheckResult.reputationLevel)
		{
		case ReputationLevel.VeryBad:
			m_demandResult = DemandResult.TotalFailure;
			m_responseType = DialogueType.NameDemandHatedLiar;
			break;
		case ReputationLevel.Bad:
			if (Random.Range(1, 101) <= 50)
			{
				m_demandResult = DemandResult.CriticalFailure;
				m_responseType = DialogueType.NameDemandBadAsRumorSaid;
			}
			else
			{
				m_demandResult = DemandResult.Failure;
				m_responseType = DialogueType.NameDemandIWouldLieToo;
			}
			break;
		case ReputationLevel.Neutral:
			m_demandResult = DemandResult.Failure;
			m_responseType = DialogueType.NameDemandWhyWouldYouLie;
			break;
		case ReputationLevel.Good:
			m_demandResult = DemandResult.Failure;
			m_responseType = DialogueType.NameDemandWhyWouldYouLie;
			break;
		case ReputationLevel.VeryGood:
			if (Random.Range(1, 101) <= 50)
			{
				m_demandResult = DemandResult.None;
				m_responseType = DialogueType.NameDemandRespectSecrecy;
			}
			else
			{
				m_demandResult = DemandResult.Failure;
				m_responseType = DialogueType.NameDemandWhyWouldYouLie;
			}
			break;
		}
		SetDemandState(DemandState.EnemyResponse);
	}

	protected void ResolveRefusal()
	{
		// Refusing an enemy who does not recognise the player on sight always fails.
		if (!m_reputationCheckResult.knowOnSight)
		{
			m_demandResult = DemandResult.Failure;
			m_responseType = DialogueType.NameDemandRefusingIsRude;
			SetDemandState(DemandState.EnemyResponse);
			return;
		}
		// Only Good and VeryGood reputation can soften a refusal, and only VeryGood can turn it
		// into a success.
		switch (m_reputationCheckResult.reputationLevel)
		{
		case ReputationLevel.VeryBad:
			m_demandResult = DemandResult.TotalFailure;
			m_responseType = DialogueType.NameDemandRudeAndHated;
			break;
		case ReputationLevel.Bad:
			m_demandResult = DemandResult.Failure;
			m_responseType = DialogueType.NameDemandRudeAndDisliked;
			break;
		case ReputationLevel.Neutral:
			m_demandResult = DemandResult.Failure;
			m_responseType = DialogueType.NameDemandRudeAndKnown;
			break;
		case ReputationLevel.Good:
			if (Random.Range(1, 101) <= 50)
			{
				m_demandResult = DemandResult.None;
				m_responseType = DialogueType.NameDemandWhyHideFromMe;
			}
			else
			{
				m_demandResult = DemandResult.Failure;
				m_responseType = DialogueType.NameDemandRudeAndKnown;
			}
			break;
		case ReputationLevel.VeryGood:
			if (Random.Range(1, 101) <= 50)
			{
				m_demandResult = DemandResult.Success;
				m_responseType = DialogueType.NameDemandYouAreFamous;
			}
			else
			{
				m_demandResult = DemandResult.None;
				m_responseType = DialogueType.NameDemandWhyHideFromMe;
			}
			break;
		}
		SetDemandState(DemandState.EnemyResponse);
	}
}
