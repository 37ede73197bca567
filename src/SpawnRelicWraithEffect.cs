/*
 * Asks for a ghost to be spawned as a relic wraith by queuing a GetGhostResult. Depending on a
 * serialized mode, the request is keyed either by the active level's display name or by the
 * player's current level. The AI score is fixed at zero.
 */
using UnityEngine;

/*
Represents an effect that requests a ghost to spawn as a relic wraith, chosen either by the current floor
or by the player's current level.
*/
[AddComponentMenu("Effect/Spawn Relic Wraith Effect")]
public class SpawnRelicWraithEffect : Effect
{
    /// <summary>
    /// m_spawnMode is never explicitly initialized, so it starts at the enum's zero value, ByFloor,
    /// unless it is set on the asset.
    /// </summary>
    protected enum RelicWraithSpawnMode { ByFloor, ByPlayerLevel }
    [SerializeField]
    private RelicWraithSpawnMode m_spawnMode;

    public override bool aggro { get { return false; } }
    public override bool buffing { get { return false; } }
    public override bool damaging { get { return false; } }
    public override bool debuffing { get { return false; } }
    public override bool helpful { get { return false; } }
    public override bool directlyDamaging { get { return false; } }
    public override bool hostile { get { return false; } }
    public override bool movement { get { return false; } }
    public override bool restorative { get { return false; } }

    public override int EvaluateForAi(Entity source, ActiveAbility sourceAbility, Entity target, IVector2 targetPosition, int attenuation, int parameter)
    {
        int targetFactor = 0;

        return targetFactor;
    }

    public override void Process(Entity source, ActiveAbility sourceAbility, Entity target, IVector2 targetPosition, int attenuation, int parameter)
    {
        // Only the two named modes are handled; any other stored value queues nothing.
        if (m_spawnMode == RelicWraithSpawnMode.ByFloor)
        {
            Demon.QueueResult(new GetGhostResult(Demon.activeLevel.displayName, true, true));
        }
        else if (m_spawnMode == RelicWraithSpawnMode.ByPlayerLevel)
        {
            // The second argument is the player's level divided by 20 using integer division:
            // level 45 gives 2, and level 19 gives 0.
            Demon.QueueResult(new GetGhostResult(Demon.player.attributes.currentLevel, Demon.player.attributes.currentLevel / 20, true, true));
        }
    }
}
