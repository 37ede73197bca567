/// <summary>
/// Shows a batch of visual effects as one result that is not heavy and needs no input. Each
/// non-null effect is registered with Demon.AddVfx and shown only when that call returns true.
/// </summary>
public class ActivateMultipleVfxResult : Result
{
    private Vfx[] m_vfx = new Vfx[0];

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

    public ActivateMultipleVfxResult(params Vfx[] newVfx)
    {
        m_vfx = newVfx;
    }

    public override bool Process()
    {
        // Null entries are skipped, and an empty array simply returns true.
        foreach (Vfx vfx in m_vfx)
        {
            if (vfx != null)
            {
                if (Demon.AddVfx(vfx))
                {
                    vfx.Show();
                }
            }
        }
        return true;
    }
}
