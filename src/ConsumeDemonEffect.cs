/*
 * Lets a Summoner consume one of its demons by queuing a ConsumeDemonResult, passing the parameter
 * argument through unchanged; the AI score is fixed at 0.
 */
using UnityEngine;

[AddComponentMenu("Effect/Consume Demon Effect")]
public class ConsumeDemonEffect : Effect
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

    public override int EvaluateForAi(Entity source, ActiveAbility sourceAbility,
        Entity target, IVector2 targetPosition, int attenuation, int parameter)
    {
        // Don't let AI use this for now.
        return 0;
    }

    public override void Process(Entity source, ActiveAbility sourceAbility,
        Entity target, IVector2 targetPosition, int attenuation, int parameter)
    {
        // For any source that isn't a Summoner, including null, the cast yields null and the
        // effect queues nothing.
        Summoner summoner = source as Summoner;
        if (summoner != null)
        {
            Demon.QueueResult(new ConsumeDemonResult(summoner, parameter));
        }
    }
}
