using System.Collections.Generic;
using UnityEngine;

[AddComponentMenu("Ability/Relic Unsummon Ability")]
public class RelicUnsummonAbility : UnsummonAbility
{
	public override List<CooldownData> GetCooldownsForUser(Entity user)
	{
		// Alter the cooldown data due to upgrades
		List<CooldownData> cooldowns = new List<CooldownData>(m_cooldowns);
		Summoner summoner = user as Summoner;
		// QuickDismiss: Dismiss cooldown is one turn less.
		if (summoner != null && summoner.HasUpgradeFlag(UpgradeFlag.QuickDismiss))
			cooldowns.Add(new CooldownData(CooldownType.Dismiss, 1));

		return cooldowns;
	}
}
