/// <summary>
/// Applies the Heroism enchantment through the base class for m_duration turns. The AI score is a
/// flat 10000 whatever the source or target.
/// </summary>
[UnityEngine.AddComponentMenu("Effect/Heroism Effect")]
public class HeroismEffect : ApplyEnchantmentEffect {
    [UnityEngine.SerializeField]
    protected int m_duration;

    public override int duration {
        get {
            return m_duration;
        }
    }

    public override EnchantmentType enchantmentType {
        get {
            return EnchantmentType.Heroism;
        }
    }

    public override bool aggro {
        get {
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
            return true;
        }
    }

    public override bool hostile {
        get {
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
        return 10000;
    }
}
