/*
 * Shares the common upgrades: Awake publishes the inspector list into a static field,
 * GetCommonUpgrades hands out copies, and the filter keeps upgrades a summoner can take.
 */
using System.Collections.Generic;
using UnityEngine;

[AddComponentMenu("Relic Upgrade Sets")]
public class UpgradeSets : MonoBehaviour
{
	[SerializeField]
	protected List<Upgrade> m_commonUpgrades;

	protected static List<Upgrade> m_commonUpgradesList = new List<Upgrade>(0);

	public void Awake()
	{
		// The static field references the serialized list itself; before Awake it is empty.
		m_commonUpgradesList = m_commonUpgrades;
	}

	public static List<Upgrade> GetCommonUpgrades()
	{
		// Callers get a copy, so editing it leaves the shared list unchanged.
		return new List<Upgrade>(m_commonUpgradesList);
	}

	public static List<Upgrade> FilterBySummonerAvailability(List<Upgrade>upgrades, Summoner summoner)
	{
		List<Upgrade> upgradeCandidates = new List<Upgrade>(upgrades.Count);

		foreach (Upgrade upgrade in upgrades)
		{
			// An upgrade is kept only when CanAddUpgrade returns that same upgrade. Input order is
			// preserved.
			if (summoner.CanAddUpgrade(upgrade) == upgrade)
			{
				upgradeCandidates.Add(upgrade);
			}
		}

		return upgradeCandidates;
	}
}
