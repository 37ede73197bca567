using UnityEngine;

/// <summary>
/// Queues a copy of an ability from the demon in the slot given by parameter. Only a Summoner
/// source does anything.
/// </summary>
[AddComponentMenu("Effect/Copy Ability Effect")]
public class CopyAbilityEffect : Effect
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

    /// <summary>
    /// Returning zero keeps the computer opponent from choosing this effect.
    /// </summary>
    public override int EvaluateForAi(Entity source, ActiveAbility sourceAbility,
        Entity target, IVector2 targetPosition, int attenuation, int parameter)
    {
        // Don't let AI use this for now.
        return 0;
    }

    public override void Process(Entity source, ActiveAbility sourceAbility,
        Entity target, IVector2 targetPosition, int attenuation, int parameter)
    {
        Summoner summoner = source as Summoner;
        if (summoner != null)
        {
            // Don't delete source demon yet, because we still need the source demon to act after this effect is resolved.
            Demon.QueueResult(new CopyAbilityResult(summoner, parameter, false));
        }
    }
}
