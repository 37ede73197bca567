/*
 * Lets the AI favour summoning onto any existing, non-colliding cell, and queues a SummonResult
 * only when the source is a Summoner. The parameter is passed through to the result unchanged.
 */
using UnityEngine;

/*
Represents an effect that lets a summoner summon a creature onto the targeted position, if that cell is free.
*/
[AddComponentMenu("Effect/Summon Effect")]
public class SummonEffect : Effect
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

    public override int EvaluateForAi(Entity source, ActiveAbility sourceAbility, Entity target, IVector2 targetPosition, int attenuation, int parameter)
    {
        // Looks up the cell in the active level; a position with no cell returns null, which the
        // next check treats as unusable.
        Cell targetCell = Demon.activeLevel.GetCell(targetPosition);

        if (targetCell != null && !targetCell.collision)
        {
            // A flat 10000 regardless of source, target or threat, compared with 0 for blocked or
            // missing cells.
            return 10000;
        }

        return 0;
    }

    public override void Process(Entity source, ActiveAbility sourceAbility, Entity target, IVector2 targetPosition, int attenuation, int parameter)
    {
        // A source that is not a Summoner does nothing. Collision is not rechecked here.
        Summoner summoner = source as Summoner;

        if (summoner != null)
        {
            Demon.QueueResult(new SummonResult(summoner, targetPosition, parameter));
        }
    }
}
