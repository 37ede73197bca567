/*
 * Summons one callable demon, chosen by the parameter, onto a random nearby visible open cell when
 * a Player triggers it, and charges the demon's call cost. The demon is instantiated and
 * initialized at once. The summon visual and the demon's arrival in the level are queued, with the
 * visual first.
 */
using UnityEngine;
using System.Collections.Generic;

[AddComponentMenu("Effect/Call Demon Effect")]
public class CallDemonEffect : Effect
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
            List<Character> callableDemons;
            // Release comes right after the lookup, before any early return, so every path past
            // this point has already released it.
            DemonReference.FindAllCallableDemons(out callableDemons);
            Character calledDemon = callableDemons[parameter];
            DemonReference.Release();
            if (calledDemon == null)
            {
                return;
            }

            LinkedList<IVector2> visiblePositions;
            // Without a sight tracker there are no candidate cells, so nothing is summoned or
            // charged.
            if (source.sightTracker != null)
            {
                visiblePositions = source.sightTracker.GetAllVisiblePositions();
            }
            else
            {
                return;
            }

            List<IVector2> viablePositions = new List<IVector2>();
            foreach (IVector2 position in visiblePositions)
            {
                if (GridUtility.GetSightDistanceTo(source.position, position) < 7
                    && !Demon.activeLevel.GetCell(position).collision)
                {
                    viablePositions.Add(position);
                }
            }

            // With no viable cell there is nowhere to place the demon, so the effect ends.
            if (viablePositions.Count == 0)
            {
                return;
            }

            int index = Random.Range(0, viablePositions.Count);
            IVector2 desiredPosition = viablePositions[index];

            // GameObject.Instantiate clones the referenced demon, so the list entry serves as a
            // template and is not placed itself.
            Entity newEntity = GameObject.Instantiate<Character>(calledDemon);
            newEntity.Initialize();
            Vfx summonVfx = CommonVfxSet.Get(CommonVfxId.SummonCloud);
            summonVfx.position = desiredPosition;
            // The cloud result is queued before the entity, so it comes first in the result queue.
            Demon.QueueResult(new ActivateVfxResult(summonVfx));
            Demon.QueueResult(new AddEntityToLevelResult(newEntity, desiredPosition));

            // The cost is charged only after a placement was found; every early return above
            // leaves currency untouched.
            player.currency -= calledDemon.attributes.callCost;
        }
    }
}
