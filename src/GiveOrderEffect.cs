/// <summary>
/// Lets a summoner issue orders to all of its active summons: attack the target (KillOrder or
/// FocusFire) or drop current orders (Cancel). The category flags report aggro, damaging and
/// hostile only for the two attack orders. The AI values an attack order at a flat 10000 against
/// hostile targets and values everything else, including Cancel, at zero. Process ignores any
/// source that is not a Summoner and queues one result per affected summon.
/// </summary>
[UnityEngine.AddComponentMenu("Effect/Give Order Effect")]
public class GiveOrderEffect : Effect {
    [UnityEngine.SerializeField]
    protected OrderType m_orderType;

    public override bool aggro {
        get {
            if (m_orderType == OrderType.KillOrder || m_orderType == OrderType.FocusFire)
            {
                return true;
            }
            return false;
        }
    }

    public override bool buffing {
        get {
            return false;
        }
    }

    public override bool damaging {
        get {
            if (m_orderType == OrderType.KillOrder || m_orderType == OrderType.FocusFire)
            {
                return true;
            }
            return false;
        }
    }

    public override bool debuffing {
        get {
            return false;
        }
    }

    public override bool directlyDamaging {
        get {
            return false;
        }
    }

    public override bool helpful {
        get {
            return false;
        }
    }

    public override bool hostile {
        get {
            if (m_orderType == OrderType.KillOrder || m_orderType == OrderType.FocusFire)
            {
                return true;
            }
            return false;
        }
    }

    public override bool movement {
        get {
            return false;
        }
    }

    public override bool restorative {
        get {
            return false;
        }
    }

    public override int EvaluateForAi(Entity source, ActiveAbility sourceAbility, Entity target, IVector2 targetPosition, int attenuation, int parameter) {
        switch (m_orderType)
        {
            case OrderType.KillOrder:
            case OrderType.FocusFire:
                if (source.GetReaction(target) == Reaction.Hostile)
                {
                    return 10000;
                }
                break;
            default:
                break;
        }
        return 0;
    }

    public override void Process(Entity source, ActiveAbility sourceAbility, Entity target, IVector2 targetPosition, int attenuation, int parameter) {
        Summoner summoner = source as Summoner;
        if (summoner == null)
        {
            return;
        }
        switch (m_orderType)
        {
            case OrderType.KillOrder:
                // KillOrder sends every active summon after the target, pacifists included.
                foreach (Character summon in summoner.actives)
                {
                    Demon.QueueResult(new KillOrderResult(source, summon, target));
                }
                break;
            case OrderType.FocusFire:
                foreach (Character summon2 in summoner.actives)
                {
                    // FocusFire differs from KillOrder only here: it skips summons with no ability
                    // set and those that are full pacifists.
                    if (summon2.abilitySet != null && !summon2.abilitySet.isFullPacifist)
                    {
                        Demon.QueueResult(new KillOrderResult(source, summon2, target));
                    }
                }
                break;
            case OrderType.Cancel:
                foreach (Character summon3 in summoner.actives)
                {
                    Demon.QueueResult(new CancelOrderResult(source, summon3));
                }
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// m_orderType is serialized as this int value, so reordering or inserting members changes what
    /// saved effects mean.
    /// </summary>
    public enum OrderType : int {
        KillOrder,
        FocusFire,
        Cancel
    }
}
