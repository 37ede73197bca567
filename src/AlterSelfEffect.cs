/*
 * Queues an AlterSelfResult whenever it is processed, and the result carries no source, target or
 * position, so whatever changes is decided entirely by that result. All classification flags are
 * false and the AI score is 0, so it adds nothing to AI scoring.
 */
using UnityEngine;

[AddComponentMenu("Effect/Alter Self Effect")]
public class AlterSelfEffect : Effect
{
    public override bool aggro
    {
        get { return false; }
    }

    public override bool buffing
    {
        get { return false; }
    }

    public override bool damaging
    {
        get { return false; }
    }

    public override bool debuffing
    {
        get { return false; }
    }

    public override bool helpful
    {
        get { return false; }
    }

    public override bool directlyDamaging
    {
        get { return false; }
    }

    public override bool hostile
    {
        get { return false; }
    }

    public override bool movement
    {
        get { return false; }
    }

    public override bool restorative
    {
        get { return false; }
    }

    public override int EvaluateForAi(
        Entity source,
        ActiveAbility sourceAbility,
        Entity target,
        IVector2 targetPosition,
        int attenuation,
        int parameter)
    {
        return 0;
    }

    public override void Process(
        Entity source,
        ActiveAbility sourceAbility,
        Entity target,
        IVector2 targetPosition,
        int attenuation,
        int parameter)
    {
        // The target's state is not checked here; the result is queued regardless.
        Demon.QueueResult(new AlterSelfResult());
    }
}
