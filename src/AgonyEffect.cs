/*
 * Puts the Agony enchantment on a living, enchantable target for a configured duration, with no
 * accuracy or resistance roll. Every classification flag is false and its AI score is 0, so it
 * adds nothing to AI scoring.
 */
using UnityEngine;

[AddComponentMenu("Effect/Agony Effect")]
public class AgonyEffect : Effect
{
    [SerializeField]
    protected int m_duration = 80;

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
        // Dead targets and entities without an enchantable component get nothing queued.
        if (!target.IsAlive() || target.enchantable == null)
            return;

        Demon.QueueResult(new EnchantResult(source, target,
            m_duration, EnchantmentType.Agony));
    }
}
