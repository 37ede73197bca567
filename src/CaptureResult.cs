/// <summary>
/// Moves a character into a summoner's stable. It strips Heroism, logs the capture and adds a codex
/// entry, and detaches the character from level leadership. It can also award experience and score,
/// and it resets kill-based cooldowns and plays a capture cloud.
/// </summary>
public class CaptureResult : Result
{
    protected Summoner m_source;

    protected Character m_target;

    protected bool m_awardExperience;

    public override bool forceNextFrame
    {
        get
        {
            return false;
        }
    }

    public override bool heavy
    {
        get
        {
            return false;
        }
    }

    public override bool requiresPlayerInput
    {
        get
        {
            return false;
        }
    }

    public CaptureResult(Summoner source, Character target, bool awardExperience)
    {
        m_source = source;
        m_target = target;
        m_awardExperience = awardExperience;
    }

    public override bool Process()
    {
        // Heroism removal is handed to QueueResult instead of being run inside this Process call.
        if (m_target.enchantable != null && m_target.enchantable.HasEnchantment(EnchantmentType.Heroism))
        {
            Demon.QueueResult(new DisenchantResult(m_target, m_target, EnchantmentType.Heroism));
        }
        // The cloud's position is read from the target before AddToStable is called.
        Vfx vfx = CommonVfxSet.Get(CommonVfxId.CaptureCloud);
        vfx.position = m_target.position;
        MessageLog.AddMessage(GrammarUtility.CreateActionMessage(m_target, null, "join your party", "!!"), MessageColor.VeryGood);
        DemonReference.AddToCodex(m_target, announce: true);
        AiController.DisposeLeader(Demon.activeLevel.characters, m_target);
        m_source.AddToStable(m_target);
        // Both sides need attributes and the flag must be set; an experienceValue of 40 both feeds
        // the queued GainExperienceResult and adds 40 to the player's score.
        if (m_target.attributes != null && m_source.attributes != null && m_awardExperience)
        {
            Demon.QueueResult(new GainExperienceResult(m_target, Demon.player, m_target.attributes.experienceValue));
            Demon.player.score += m_target.attributes.experienceValue;
        }
        if (m_target.abilitySet != null)
        {
            // Every cooldown listed in k_killBasedCooldowns is reset to zero, so the captured
            // character starts with none of them.
            foreach (CooldownType ct in AbilitySet.k_killBasedCooldowns)
            {
                m_target.abilitySet.ZeroOutCooldown(ct);
            }
        }
        Demon.InterruptResult(new ActivateVfxResult(vfx));
        return true;
    }
}
