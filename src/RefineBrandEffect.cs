/*
 * Refines one of the player's carried brands, chosen by parameter as an index, and charges its
 * refine cost from the player's currency. Only a Player source does anything, and the AI always
 * scores it zero.
 */
using UnityEngine;

[AddComponentMenu("Effect/Refine Brand Effect")]
public class RefineBrandEffect : Effect
{
    public override bool aggro
    {
        get
        {
            return false;
        }
    }

    public override bool buffing
    {
        get
        {
            return false;
        }
    }

    public override bool damaging
    {
        get
        {
            return false;
        }
    }

    public override bool debuffing
    {
        get
        {
            return false;
        }
    }

    public override bool directlyDamaging
    {
        get
        {
            return false;
        }
    }

    public override bool helpful
    {
        get
        {
            return false;
        }
    }

    public override bool hostile
    {
        get
        {
            return false;
        }
    }

    public override bool movement
    {
        get
        {
            return false;
        }
    }

    public override bool restorative
    {
        get
        {
            return false;
        }
    }

    public override int EvaluateForAi(Entity source, ActiveAbility sourceAbility, Entity target, IVector2 targetPosition, int attenuation, int parameter)
    {
        return 0;
    }

    public override void Process(Entity source, ActiveAbility sourceAbility, Entity target, IVector2 targetPosition, int attenuation, int parameter)
    {
        Player player = source as Player;
        if (player == null)
        {
            return;
        }
        // The brand is looked up in Demon.player's inventory rather than the source's, and its
        // cost is taken from currency directly after the result is queued, not through a result.
        Brand brand = Demon.player.inventory.carriedBrands[parameter];
        Demon.QueueResult(new RefineBrandResult(source, target, parameter));
        player.currency -= brand.GetRefineBrandCost(player);
    }
}
