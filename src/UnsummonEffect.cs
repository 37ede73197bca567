/*
 * Queues an unsummon of one of the source's own active characters, chosen by parameter as an index
 * into its actives. Sources that are not Summoners and empty slots are ignored, and the AI scores
 * the effect at zero.
 */
using UnityEngine;

[AddComponentMenu("Effect/Unsummon Effect")]
public class UnsummonEffect : Effect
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
    Summoner source_as_summoner = source as Summoner;
    if(source_as_summoner == null)
      return;

    // Parameter is used directly as the slot index, so it has to fall within the actives range; a
    // slot holding null is skipped below rather than queued.
    Character to_unsummon = source_as_summoner.actives[parameter];
    if(to_unsummon != null)
    {
      // The source is passed twice: once as the acting entity and once as the Summoner whose
      // character is removed.
      Demon.QueueResult(new UnsummonResult(source, source_as_summoner, to_unsummon));
    }
  }
}
