/// <summary>
/// Awards m_amount experience to the target through its attributes component when it has one. A
/// target without attributes is skipped silently, and Process returns true either way. Unlike
/// EnchantResult and ExhaustResult, it makes no alive check before awarding.
/// </summary>
public class GainExperienceResult : Result
{
    protected Entity m_source;
    protected Entity m_target;
    protected int m_amount;

    public GainExperienceResult(Entity source, Entity target, int amount)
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
        if (m_target.attributes == null)
        {
            return true;
        }

        m_target.attributes.AwardExperience(m_amount);

        return true;
    }
}
