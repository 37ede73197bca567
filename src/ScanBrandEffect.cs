using UnityEngine;

/// <summary>
/// Inject the Scan Effect component onto a GameObject.
/// This effect will list in debug notations the stats or equipment of the target.
/// This is only for CheatAbility and should be used for testing only.
/// </summary>
[AddComponentMenu("Effect/Scan Brand Effect")]
public class ScanBrandEffect : Effect
{
    public ScanBrandEffect()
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

    public override int EvaluateForAi(Entity source, ActiveAbility sourceAbility, Entity target, IVector2 targetPosition, int attenuation, int parameter)
    {
        // Not an attack so this method will never be called.
        return 0;
    }

    public override void Process(Entity source, ActiveAbility sourceAbility, Entity target, IVector2 targetPosition, int attenuation, int parameter)
    {
        // Only a Summoner source produces a scan. Any other caster does nothing.
        Summoner summoner = source as Summoner;
        if( summoner != null )
            Demon.QueueResult(new ScanBrandResult(summoner, target));
    }
    #endregion
}
