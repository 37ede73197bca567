using System.Collections.Generic;
using UnityEngine;

[AddComponentMenu("Ability/Relic Summon Ability")]
public class RelicSummonAbility : SummonAbility
{
	public override List<CooldownData> GetCooldownsForUser(Entity user)
	{
		// Alter the cooldown data due to upgrades
		List<CooldownData> cooldowns = new List<CooldownData>(m_cooldowns);
		Summoner summoner = user as Summoner;

		// QuickSummon: Summon cooldown is one turn less.
		if (summoner != null && summoner.HasUpgradeFlag(UpgradeFlag.QuickSummon))
			cooldowns.Add(new CooldownData(CooldownType.Summon, 1));

		return cooldowns;
	}

	public override int GetMaxRangeForUser(Entity user)
	{
		Summoner summoner = user as Summoner;
		if (summoner == null)
			return m_maxRange;

		// FarSummon: Increases the max range by 2, 4, or 6, depending on upgrade tier.

		if (summoner.HasUpgradeFlag(UpgradeFlag.FarSummonI))
			return m_maxRange + 2;
		if (summoner.HasUpgradeFlag(UpgradeFlag.FarSummonII))
			return m_maxRange + 4;
		if (summoner.HasUpgradeFlag(UpgradeFlag.FarSummonIII))
			return m_maxRange + 6;

		return m_maxRange;
	}
}
