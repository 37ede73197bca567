/*
 * Heals a living target that is below full health, and unless suppressVfx is set, logs a message
 * and plays the recovery effect. The message depends on whether an infection blocks the healing,
 * which bypassInfection overrides. Heal receives the same bypass flag. The result finishes in one
 * call.
 */
using UnityEngine;

public class HealResult : Result
{
    protected Entity m_source = null;
    protected Entity m_target = null;
    protected int m_amount = 0;
    protected bool m_bypassInfection = false;
    protected bool m_suppressVfx = false;

    public HealResult(Entity source, Entity target, int amount, bool bypassInfection = false, bool suppressVfx = false)
    {
        m_source = source;
        m_target = target;
        m_amount = amount;
        m_bypassInfection = bypassInfection;
        m_suppressVfx = suppressVfx;
    }

    public override bool forceNextFrame
    {
        get { return false; }
    }

    public override bool heavy
    {
        get { return false; }
    }

    public override bool requiresPlayerInput
    {
        get { return false; }
    }

    public override bool Process()
    {
        // Full-health targets get no message, no effect and no Heal call.
        if ((m_target.IsAlive() == true) && (m_target.damageable.percentHealth < 100))
        {
            // suppressVfx silences the log messages as well as the visual effect.
            if (m_suppressVfx == false)
            {
                // The "prevent the healing" message is shown only when the target is infected and
                // bypassInfection is false. Heal is still called afterwards with the same flag.
                if ((m_bypassInfection == true) || (m_target.enchantable == null) || (m_target.enchantable.HasEnchantment(EnchantmentType.Infection) == false))
                {
                    if (m_target is Player)
                    {
                        MessageLog.AddMessage(GrammarUtility.CreateActionMessage(m_target, null, "feel better", "."), MessageColor.Normal, false);
                    }
                    else
                    {
                        MessageLog.AddMessage(GrammarUtility.CreateActionMessage(m_target, null, "look healthier", "."), MessageColor.Normal, false);
                    }
                }
                else
                {
                    // An infected ally is reported as a warning, and an infected enemy as good
                    // news.
                    if (m_target.faction == Faction.Player)
                    {
                        MessageLog.AddMessage(GrammarUtility.CreateActionMessage(m_target, null, "prevent the healing", ".", "infection"), MessageColor.Warning, false);
                    }
                    else
                    {
                        MessageLog.AddMessage(GrammarUtility.CreateActionMessage(m_target, null, "prevent the healing", ".", "infection"), MessageColor.VeryGood, false);
                    }
                }
            }
            m_target.damageable.Heal(m_amount, m_bypassInfection);
            if (m_suppressVfx == false)
            {
                CommonVfxSet.PlayAtPosition(CommonVfxId.HealthRecovery, m_target.position);
            }
        }
        return true;
    }
}
