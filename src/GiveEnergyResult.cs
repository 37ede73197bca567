/*
 * Adds energy to a living target's actor, unless it is under a lose-a-turn effect, stone or sleep,
 * and reports the boost with a message and visual effects. The colour depends on whether the
 * target is friendly to the player. The result finishes in one call.
 */
using UnityEngine;

public class GiveEnergyResult : Result
{
    protected Entity m_source = null;
    protected Entity m_target = null;
    protected int m_amount = 0;

    public GiveEnergyResult(Entity source, Entity target, int amount)
    {
        m_source = source;
        m_target = target;
        m_amount = amount;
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
        if ((m_target.IsAlive() == true) && (m_target.actor != null))
        {
            // A target with no enchantable component is treated as having no blocking effect.
            if ((m_target.enchantable == null) || ((m_target.enchantable.AnyLoseATurnEnchantment() == false) && (m_target.enchantable.HasEnchantment(EnchantmentType.Stone) == false) && (m_target.enchantable.HasEnchantment(EnchantmentType.Sleep) == false)))
            {
                m_target.actor.AdjustEnergy(m_amount);
                MessageColor color = MessageColor.Good;
                // Targets not friendly to the player get the Caution colour, as a warning.
                if (m_target.GetReaction(Demon.player) != Reaction.Friendly)
                {
                    color = MessageColor.Caution;
                }
                // Checked after the energy is added. Any value other than -1000 counts as the
                // target now being able to act, which gets "leap into action" with two effects.
                // Otherwise a single buff effect plays.
                if (m_target.actor.ReadyToAct() != -1000)
                {
                    MessageLog.AddMessage(GrammarUtility.CreateActionMessage(m_target, null, "leap into action", "!"), color, false);
                    Vfx vfx1 = CommonVfxSet.Get(CommonVfxId.QuickText);
                    vfx1.position = m_target.position;
                    Vfx vfx2 = CommonVfxSet.Get(CommonVfxId.InspireBuff);
                    vfx2.position = m_target.position;
                    Demon.InterruptResult(new ActivateMultipleVfxResult(new Vfx[] { vfx1, vfx2 }));
                }
                else
                {
                    if (m_target is Player)
                    {
                        MessageLog.AddMessage(GrammarUtility.CreateActionMessage(m_target, null, "feel energized", "!"), color, false);
                    }
                    else
                    {
                        MessageLog.AddMessage(GrammarUtility.CreateActionMessage(m_target, null, "look energized", "!"), color, false);
                    }
                    Vfx vfx = CommonVfxSet.Get(CommonVfxId.InspireBuff);
                    vfx.position = m_target.position;
                    Demon.InterruptResult(new ActivateVfxResult(vfx));
                }
            }
        }
        // Returns true even when the target was dead, had no actor or was blocked and nothing
        // happened.
        return true;
    }
}
