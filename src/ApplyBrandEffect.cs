/*
 * Applies one carried brand to one party member when a Player triggers it, and charges that player
 * the brand's cost. A packed parameter selects both the party member and the brand, while a
 * non-player source does nothing.
 */
using UnityEngine;

[AddComponentMenu("Effect/Apply Brand Effect")]
public class ApplyBrandEffect : Effect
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
        Player player = source as Player;
        if (player != null)
        {
            // The parameter packs two indices: the hundreds and above pick the party member and
            // the last two digits pick the brand, so 307 means party slot 3 and brand 7.
            Character wielder = Demon.player.entireParty[parameter / 100];
            Brand brand = Demon.player.inventory.carriedBrands[parameter - (parameter / 100) * 100];

            Demon.QueueResult(new ApplyBrandResult(source, wielder, brand));
            // The cost is deducted at once, while the brand application still waits in the result
            // queue.
            player.currency -= wielder.brandable.GetApplyBrandCost(brand);
        }
    }
}
