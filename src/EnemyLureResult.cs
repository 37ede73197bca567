/*
 * Queues the Enemy Lure effect around the player in this order: a log message, a
 * SpawnHiddenMonstersResult for the player, a casting animation placed at the player's position,
 * and a CleanUpResult. Process returns true.
 */
using UnityEngine;

public class EnemyLureResult : Result
{
    public EnemyLureResult()
    {
    }

    public override bool forceNextFrame
    {
        get { return false; }
    }

    public override bool heavy
    {
        get { return true; }
    }

    public override bool requiresPlayerInput
    {
        get { return false; }
    }

    public override bool Process()
    {
        Demon.QueueResult(new MessageResult("Enemy Lure attempts to draw out hidden enemies...", MessageColor.Good, false));
        Demon.QueueResult(new SpawnHiddenMonstersResult(Demon.player));

        Vfx vfx = CommonVfxSet.Get(CommonVfxId.CastingEnemySense);
        vfx.position = Demon.player.position;
        Demon.QueueResult(new ActivateVfxResult(vfx));

        Demon.QueueResult(new CleanUpResult());
        return true;
    }
}
