/*
 * Spends currency to move one ability from a stabled demon to the player, removing that demon.
 * Process decodes parameter into two indices and deducts the demon's transposeCost at once. It
 * then queues an optional consume result, a delete result and a give-ability result, in that
 * order. The AI scores the effect at zero.
 */
using System.Linq;

using UnityEngine;

[AddComponentMenu("Effect/Transpose Effect")]
public class TransposeSoulEffect : Effect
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
      // Parameter packs two indices: the last two decimal digits pick the stable slot and the
      // remaining digits pick the ability, so 305 selects slot 5 and ability 3.
      Character demon = Demon.player.stable[parameter - ((parameter / 100) * 100)];
      // Abilities are ordered by name, so the ability index counts positions in this sorted order,
      // not in the stored list.
      var abilityList = demon.passedModifier.abilityList.OrderBy(entry => entry.name).ToList();
      Ability ability = abilityList[parameter / 100];
      player.currency = player.currency - demon.abilitySet.transposeCost;

      if(player.HasUpgradeFlag(UpgradeFlag.ConsumeDemon))
      {
        Demon.QueueResult(new ConsumeDemonResult(player, parameter - ((parameter / 100) * 100)));
      }
      Demon.QueueResult(new DeleteDemonResult(player, parameter - ((parameter / 100) * 100), true, true, false, false));
      Demon.QueueResult(new GiveAbilityResult(demon, Demon.player, ability, true));
    }
  }
}
