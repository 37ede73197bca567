/*
 * Queues an unsummon for every active character of the target when the target is a Summoner, and
 * does nothing for any other target. The AI scores it at zero whatever the inputs.
 */
using UnityEngine;

[AddComponentMenu("Effect/Unsummon All Effect")]
public class UnsummonAllEffect : Effect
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
    // Unlike UnsummonEffect, this acts on the target's actives rather than the source's, while
    // still passing source as the result's first argument.
    Summoner target_as_summoner = target as Summoner;
    if(target_as_summoner == null)
      return;

    // One UnsummonResult is queued per entry; with no actives nothing is queued.
    foreach(Character actor in target_as_summoner.actives)
    {
      Demon.QueueResult(new UnsummonResult(source, target_as_summoner, actor));
    }
  }
}
