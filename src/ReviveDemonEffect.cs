using UnityEngine;

/// <summary>
/// Inject the Revive Demon Effect component onto a GameObject.
/// This effect returns a demon from the coffin to the stable. Player only effect.
/// </summary>
[AddComponentMenu("Effect/Revive Demon Effect")]
public class ReviveDemonEffect : Effect
{
    public ReviveDemonEffect() 
    {
    }

    #region Effect implementation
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

    public override bool directlyDamaging 
    {
        get { return false; }
    }

    public override bool helpful 
    {
        get { return true; }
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

    public override int EvaluateForAi(Entity source, ActiveAbility sourceAbility, Entity target, IVector2 targetPosition, int attenuation, int parameter)
    {
        // Not an attack so this method will never be called.
        return 0;
    }

    public override void Process(Entity source, ActiveAbility sourceAbility, Entity target, IVector2 targetPosition, int attenuation, int parameter)
    {
        Player player = (source as Player);
        // An out-of-range coffin index, or a source that is not a Player, does nothing.
        if (player != null && parameter >= 0 && parameter < player.coffin.Count)
            Demon.QueueResult(new ReviveDemonResult(player, player.coffin[parameter]));
    }
    #endregion
}
