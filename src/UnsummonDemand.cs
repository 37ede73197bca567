/*
 * Handles an enemy's demand that the player unsummon their active allies, valid only while the
 * player has at least one. _Initialize counts the visible fighters on each side and takes the ally
 * deaths recorded by a TalkCaptureable; these counts set the chance that the allies excuse is
 * accepted. Agreeing, refusing and the excuse set m_responseType and m_demandResult and then move
 * to the enemy-response state. The one exception is a failed excuse without anger, which goes back
 * to awaiting a reply. Viewing the map hides the viewer until WaitRequest calls WaitComplete,
 * which shows it again and returns to awaiting a reply.
 */
using System.Collections.Generic;
using UnityEngine;

[AddComponentMenu("Entity/Components/Demand/Unsummon Demand")]
public class UnsummonDemand : Demand
{
	/// <summary>
	/// When set, failures on earlier demands (m_failures) can turn replies into ambush lines:
	/// agreeing does so after more than 2 failures, and refusing or making the excuse after 2 or
	/// more.
	/// </summary>
	[SerializeField] protected bool m_ambushInterest;
	/// <summary>
	/// Set by the first excuse; it switches the demand text and makes a second excuse a critical
	/// failure.
	/// </summary>
	protected bool m_complainedAboutAllies;
	protected int m_visiblePlayerAllies;
	protected int m_visibleEnemyAllies;
	protected int m_allyDeathsObserved;
	protected UnsummonDemandState m_unsummonDemandState;
	protected DialogueType m_responseType = DialogueType.UnsummonDemand;

	protected enum UnsummonDemandState
	{
		Normal,
		ViewingMap
	}

	protected override bool isUniqueType
	{
		get
		{
			return true;
		}
	}

	protected override string GetEnemyDemandText()
	{
		if (m_complainedAboutAllies)
		{
			return m_enemy.personality.GetDialogueString(DialogueType.UnsummonDemandComplained);
		}
		return m_enemy.personality.GetDialogueString(DialogueType.UnsummonDemand);
	}

	protected override string GetEnemyResponseText()
	{
		return m_enemy.personality.GetDialogueString(m_responseType);
	}

	protected override List<string> GetPlayerOptionsText()
	{
		List<string> list = new List<string>();
		list.Add("Agree and unsummon your allies.");
		list.Add("Point out the demon has allies nearby too.");
		list.Add("View surroundings (does not affect outcome).");
		list.Add("Refuse.");
		return list;
	}

	protected override void _Initialize()
	{
		m_unsummonDemandState = UnsummonDemandState.Normal;
		m_complainedAboutAllies = false;
		// Starts at -1, so the first hostile character counted brings it to zero; with none
		// counted, the excuse chance below gains 25.
		m_visiblePlayerAllies = -1;
		m_visibleEnemyAllies = 0;
		if (m_enemy.sightTracker != null)
		{
			// A character is skipped if it is the enemy itself, carries a disabling enchantment,
			// or is at 40% base health or less. The rest are counted by their reaction to the
			// enemy.
			foreach (Character character in m_enemy.sightTracker.GetAllVisibleCharacters())
			{
				if (character == m_enemy)
				{
					continue;
				}
				if (character.enchantable != null && character.enchantable.AnyDisablingEnchantment())
				{
					continue;
				}
				if (character.damageable != null && character.damageable.basePercentHealth <= 40)
				{
					continue;
				}
				if (character.GetReaction(m_enemy) == Reaction.Friendly)
				{
					m_visibleEnemyAllies++;
				}
				else if (character.GetReaction(m_enemy) == Reaction.Hostile)
				{
					m_visiblePlayerAllies++;
				}
			}
		}
		m_allyDeathsObserved = 0;
		// Ally deaths come only from a TalkCaptureable; any other captureable leaves the count at
		// zero.
		TalkCaptureable talkCaptureable = m_enemy.captureable as TalkCaptureable;
		if (talkCaptureable != null)
		{
			m_allyDeathsObserved = talkCaptureable.allyDeathsObserved;
		}
	}

	protected override bool _IsValid(Player player, Entity enemy, LinkedList<string> historyStrings)
	{
		if (Demon.player.activeCount > 0)
		{
			return true;
		}
		return false;
	}

	protected override void ProcessPlayerResponse(int selectedOption)
	{
		switch (selectedOption)
		{
		case 0:
			ResolveUnsummon();
			break;
		case 1:
			ResolvePointOutAllies();
			break;
		case 2:
			ResolveViewMap();
			break;
		case 3:
			ResolveRefusal();
			break;
		}
	}

	protected void ResolveUnsummon()
	{
		// Each active ally is unsummoned through ImmediateResult before the reply is chosen.
		List<Character>.Enumerator enumerator = Demon.player.actives.GetEnumerator();
		while (enumerator.MoveNext())
		{
			Character current = enumerator.Current;
			Demon.ImmediateResult(new UnsummonResult(Demon.player, Demon.player, current));
		}
		if (!m_ambushInterest || m_failures <= 2)
		{
			m_responseType = DialogueType.UnsummonDemandAgree;
			m_demandResult = DemandResult.Success;
		}
		else
		{
			m_responseType = DialogueType.UnsummonDemandAgreeAmbush;
			m_demandResult = DemandResult.None;
		}
		SetDemandState(DemandState.EnemyResponse);
	}

	protected void ResolvePointOutAllies()
	{
		if (m_complainedAboutAllies)
		{
			m_responseType = DialogueType.UnsummonDemandWhinyRepeat;
			m_demandResult = DemandResult.CriticalFailure;
			SetDemandState(DemandState.EnemyResponse);
			return;
		}
		m_complainedAboutAllies = true;
		// With no visible enemy allies the excuse fails outright, and the result is worse if 2 or
		// more ally deaths were observed.
		if (m_visibleEnemyAllies == 0)
		{
			if (m_allyDeathsObserved >= 2)
			{
				m_responseType = DialogueType.UnsummonDemandAllyExcuseKilledThem;
				m_demandResult = DemandResult.TotalFailure;
				SetDemandState(DemandState.EnemyResponse);
			}
			else
			{
				m_responseType = DialogueType.UnsummonDemandAllyExcuseNoAllies;
				m_demandResult = DemandResult.CriticalFailure;
				SetDemandState(DemandState.EnemyResponse);
			}
			return;
		}
		if (m_ambushInterest && m_failures >= 2)
		{
			m_responseType = DialogueType.UnsummonDemandAllyExcusePlanningAmbush;
			m_demandResult = DemandResult.Failure;
			SetDemandState(DemandState.EnemyResponse);
			return;
		}
		// Worked example: one hostile character counted (player allies 0), 2 friendly and 1 death
		// give 30 - 0 + 50 - 15 = 65, so a roll of 1 to 65 accepts. The value can fall to zero or
		// below, making acceptance impossible, or exceed 100, making it certain.
		int acceptChance = 30;
		acceptChance -= 25 * m_visiblePlayerAllies;
		acceptChance += 25 * m_visibleEnemyAllies;
		acceptChance -= 15 * m_allyDeathsObserved;
		if (Random.Range(1, 101) <= acceptChance)
		{
			m_responseType = DialogueType.UnsummonDemandAllyExcuseAccepted;
			m_demandResult = DemandResult.None;
			SetDemandState(DemandState.EnemyResponse);
		}
		else if (m_allyDeathsObserved >= 2 && m_allyDeathsObserved > m_visibleEnemyAllies)
		{
			m_responseType = DialogueType.UnsummonDemandAllyExcuseAngrilyRejected;
			m_demandResult = DemandResult.CriticalFailure;
			SetDemandState(DemandState.EnemyResponse);
		}
		else
		{
			SetDemandState(DemandState.AwaitingPlayerResponse);
		}
	}

	protected void ResolveViewMap()
	{
		// Leaves the demand state as it is; the map view ends only through WaitComplete.
		SetUnsummonDemandState(UnsummonDemandState.ViewingMap);
	}

	protected void ResolveRefusal()
	{
		if (m_ambushInterest && m_failures >= 2)
		{
			m_responseType = DialogueType.UnsummonDemandRefusalWantsAmbush;
			m_demandResult = DemandResult.Failure;
		}
		else if (Random.Range(0, 2) >= 1)
		{
			m_responseType = DialogueType.UnsummonDemandRefusalAccepted;
			m_demandResult = DemandResult.None;
		}
		else
		{
			m_responseType = DialogueType.UnsummonDemandRefusalRejected;
			m_demandResult = DemandResult.Failure;
		}
		SetDemandState(DemandState.EnemyResponse);
	}

	protected void WaitComplete()
	{
		m_demandViewer.Show();
		SetUnsummonDemandState(UnsummonDemandState.Normal);
		SetDemandState(DemandState.AwaitingPlayerResponse);
	}

	protected void SetUnsummonDemandState(UnsummonDemandState newState)
	{
		m_unsummonDemandState = newState;
		// Entering Normal does nothing by itself; ViewingMap hides the viewer, logs the
		// instructions and registers WaitComplete as the wait callback.
		switch (m_unsummonDemandState)
		{
		case UnsummonDemandState.Normal:
			break;
		case UnsummonDemandState.ViewingMap:
			m_demandViewer.Hide();
			MessageLog.AddMessageAndAcknowledge("Click anywhere, or press Enter, Escape, or Space to return to negotiations.", MessageColor.Tutorial);
			WaitRequest.Initialize(WaitComplete);
			break;
		}
	}
}
