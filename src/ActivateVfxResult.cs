/// <summary>
/// Shows one visual effect: a non-null effect is passed to Demon.AddVfx and shown only if that call
/// returns true, and Process reports completion in every case.
/// </summary>
public class ActivateVfxResult : Result
{
    private Vfx m_vfx;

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

    public ActivateVfxResult(Vfx newVfx)
    {
        m_vfx = newVfx;
    }

    public override bool Process()
    {
        if (m_vfx != null)
        {
            if (Demon.AddVfx(m_vfx))
            {
                m_vfx.Show();
            }
        }
        return true;
    }
}
