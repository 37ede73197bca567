/*
 * Queues a RevealLevelResult each time Process runs. It ignores the source, target, position,
 * attenuation and parameter, so the outcome is the same whoever triggers it.
 */
using UnityEngine;

/// <summary>
/// Inject the Reveal Level Effect component onto a GameObject.
/// This effect reveals the level.
/// </summary>
[AddComponentMenu("Effect/Reveal Level Effect")]
public class RevealLevelEffect : Effect
{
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

    /// <summary>
    /// All nine classification flags return false, so the effect reports itself as belonging to
    /// none of these categories.
    /// </summary>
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
        // No alive or null checks come first, unlike the cleansing effects. The result is built
        // with no arguments, so what it does cannot depend on the caster or the target.
        Demon.QueueResult(new RevealLevelResult());
    }
    #endregion
}
