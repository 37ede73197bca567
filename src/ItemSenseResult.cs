/// <summary>
/// Queues four player-centred results: the scan message, hidden item spawning, the casting effect
/// and a cleanup. They run after this one. heavy is true here, unlike most results.
/// </summary>
public class ItemSenseResult : Result
{
    public ItemSenseResult()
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
        Demon.QueueResult(new MessageResult("Item Sense scans the level for hidden items...", MessageColor.Good, false));
        Demon.QueueResult(new SpawnHiddenItemsResult(Demon.player));
        Vfx vfx = CommonVfxSet.Get(CommonVfxId.CastingItemSense);
        vfx.position = Demon.player.position;
        Demon.QueueResult(new ActivateVfxResult(vfx));
        Demon.QueueResult(new CleanUpResult());
        return true;
    }
}
