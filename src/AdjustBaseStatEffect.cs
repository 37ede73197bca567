/*
 * Queues a change of one primary stat on the target by a fixed signed amount, with no hit roll.
 * The sign of that amount decides whether the effect reports itself helpful or hostile. Its AI
 * score is a constant 10000, whatever the source, target or position.
 */
using UnityEngine;

[AddComponentMenu("Effect/Adjust Base Stat Effect")]
public class AdjustBaseStatEffect : Effect
{
    [SerializeField]
    protected PrimaryStat m_stat;

    [SerializeField]
    protected int m_amount;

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
        get
        {
            if (m_amount > 0)
                return true;

            return false;
        }
    }

    public override bool hostile
    {
        get
        {
            if (m_amount < 0)
                return true;

            return false;
        }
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
        // This score is fixed: target, position, attenuation and parameter play no part in it.
        return 10000;
    }

    public override void Process(
        Entity source,
        ActiveAbility sourceAbility,
        Entity target,
        IVector2 targetPosition,
        int attenuation,
        int parameter)
    {
        // Attenuation is not applied, so the full amount is queued whatever the falloff.
        Demon.QueueResult(
            new AdjustStatResult(
                source,
                target,
                m_stat,
                m_amount));
    }
}
