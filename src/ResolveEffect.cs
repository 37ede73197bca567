/*
 * Queues a ResolveResult that carries a configurable reduction percentage, provided the target is
 * alive and has an enchantable part. Its flag properties mark it as buffing, helpful and
 * restorative, and never as hostile or damaging.
 */
using UnityEngine;

/// <summary>
/// Inject the Resolve Effect component onto a GameObject.
/// This effect adds a reduction on shock and sleep.
/// </summary>
[AddComponentMenu("Effect/Resolve Effect")]
public class ResolveEffect : Effect
{
    /// <summary>
    /// The value is passed unchanged to ResolveResult. It defaults to 20, and because it is
    /// serialized, each component instance can set its own value.
    /// </summary>
    [SerializeField]
    protected int m_reductionPercentage = 20;

    #region Effect implementation
    public override bool aggro
    {
        get { return false; }
    }

    public override bool buffing
    {
        get { return true; }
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
        get { return true; }
    }

    public override int EvaluateForAi(Entity source, ActiveAbility sourceAbility, Entity target, IVector2 targetPosition, int attenuation, int parameter)
    {
        // Not an attack so this method will never be called.
        return 0;
    }

    public override void Process(Entity source, ActiveAbility sourceAbility, Entity target, IVector2 targetPosition, int attenuation, int parameter)
    {
        // Dead targets and targets with no enchantable part get nothing queued, so ResolveResult
        // only ever receives targets that pass both checks.
        if (!target.IsAlive() || target.enchantable == null)
            return;

        Demon.QueueResult(new ResolveResult(source, target, m_reductionPercentage));
    }

    #endregion
}
