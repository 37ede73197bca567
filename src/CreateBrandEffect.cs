/*
 * Turns a Player's stable demon into a brand. It reads the character at index parameter from
 * Demon.player's stable, then queues three results in order: an optional consume, a delete of that
 * demon, and a CreateBrandResult for the character. Non-Player sources do nothing, and the AI
 * score is always 0.
 */
using UnityEngine;

[AddComponentMenu("Effect/Create Brand Effect")]
public class CreateBrandEffect : Effect
{
    public override bool aggro { get { return false; } }

    public override bool buffing { get { return false; } }

    public override bool damaging { get { return false; } }

    public override bool debuffing { get { return false; } }

    public override bool directlyDamaging { get { return false; } }

    public override bool helpful { get { return false; } }

    public override bool hostile { get { return false; } }

    public override bool movement { get { return false; } }

    public override bool restorative { get { return false; } }

    public override int EvaluateForAi(Entity source, ActiveAbility sourceAbility,
        Entity target, IVector2 targetPosition, int attenuation, int parameter)
    {
        return 0;
    }

    public override void Process(Entity source, ActiveAbility sourceAbility,
        Entity target, IVector2 targetPosition, int attenuation, int parameter)
    {
        Player player = source as Player;

        if (player != null)
        {
            // The character comes from Demon.player rather than from source, and is read before
            // any result is queued, so CreateBrandResult receives that reference.
            Character character = Demon.player.stable[parameter];

            // Get rid of the original now
            if (player.HasUpgradeFlag(UpgradeFlag.ConsumeDemon))
            {
                Demon.QueueResult(new ConsumeDemonResult(player, parameter));
            }
            
            Demon.QueueResult(new DeleteDemonResult(player, parameter, true, true, false, false));
            Demon.QueueResult(new CreateBrandResult(source, character));                       
        }
    }
}
