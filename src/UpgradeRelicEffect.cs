/*
 * Lets a Player buy one common upgrade with upgrade points. Process builds the list of common
 * upgrades the player may take and picks one by parameter. It then logs a message, queues an
 * AddUpgradeResult with the player as both source and target, and deducts the upgrade's cost from
 * the player.
 */
using System.Collections.Generic;
using UnityEngine;

[AddComponentMenu("Effect/Upgrade Relic Effect")]
public class UpgradeRelicEffect : Effect
{
  public override bool aggro { get { return false; } }
  public override bool buffing { get { return false; } }
  public override bool damaging { get { return false; } }
  public override bool debuffing { get { return false; } }
  public override bool directlyDamaging { get { return false; } }
  public override bool helpful { get { return false; } }
  public override bool hostile { get { return false; } }
  public override bool movement { get { return false; } }
  public override bool restorative { get { return false; } }

  public override int EvaluateForAi(Entity source,
                                    ActiveAbility sourceAbility,
                                    Entity target,
                                    IVector2 targetPosition,
                                    int attenuation,
                                    int parameter)
  {
    return 0;
  }

  public override void Process(Entity source,
                               ActiveAbility sourceAbility,
                               Entity target,
                               IVector2 targetPosition,
                               int attenuation,
                               int parameter)
  {
    Player player = source as Player;
    if(player != null)
    {
      List<Upgrade> available_upgrades = UpgradeSets.GetCommonUpgrades();
      // The index in parameter refers to this filtered list, so which upgrade it selects depends
      // on the player's current availability.
      available_upgrades = UpgradeSets.FilterBySummonerAvailability(available_upgrades, player);
      Upgrade to_add = null;
      
      // A negative parameter ends the effect early with no message, no upgrade and no cost.
      if(parameter >= 0)
      {
        to_add = available_upgrades[parameter];
      }
      else
      {
        return;
      }

      MessageLog.AddMessage("Your relic's glow dims for a moment...", MessageColor.Normal, true);
      Demon.QueueResult(new AddUpgradeResult(source, source, to_add));
      // The cost is deducted here straight away rather than queued alongside the upgrade.
      player.DeductUpgradePoints(to_add.upgradeCost);
    }
  }
}
