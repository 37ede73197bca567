/*
 * Removes a brand from one member of the player's party when a Player uses it. The party member is
 * picked by index from Demon.player.entireParty, and a RemoveBrandResult is queued for them. Every
 * flag is false and the AI score is always 0.
 */
using System;

using UnityEngine;

[AddComponentMenu("Effect/Remove Brand Effect")]
public class RemoveBrandEffect : Effect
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
        // Always 0, whatever the inputs, so AI scoring gives this effect no value.
        return 0;
    }

    public override void Process(Entity source, ActiveAbility sourceAbility, Entity target, IVector2 targetPosition, int attenuation, int parameter)
    {
        // Non-Player sources do nothing. The character comes from the global player's party at
        // index parameter, not from target, which is not read.
        Player player = source as Player;
        if (player != null)
        {
            Character character = Demon.player.entireParty[parameter];
            Demon.QueueResult(new RemoveBrandResult(source, character));
        }
    }
}
