/// <summary>
/// Applies a brand to a character through its brandable component and redraws the party display if
/// the character belongs to the player's party. The result is heavy and forces the next frame.
/// </summary>
public class ApplyBrandResult : Result
{
    protected Entity m_source;

    protected Character m_target;

    protected Brand m_brand;

    public override bool forceNextFrame
    {
        get
        {
            return true;
        }
    }

    public override bool heavy
    {
        get
        {
            return true;
        }
    }

    public override bool requiresPlayerInput
    {
        get
        {
            return false;
        }
    }

    public ApplyBrandResult(Entity source, Character target, Brand brand)
    {
        m_source = source;
        m_target = target;
        m_brand = brand;
    }

    public override bool Process()
    {
        // The text always begins with "You apply", whatever the source entity is.
        MessageLog.AddMessage("You apply " + m_brand.messageName + " to " + GrammarUtility.ResolveTargetName(m_source, m_target) + ".", MessageColor.Normal);
        m_target.brandable.ApplyBrand(m_brand);
        // entireParty is checked so that branding a character outside the party does not trigger a
        // redraw.
        if (Demon.player.entireParty.Contains(m_target))
        {
            Demon.RefreshPartyDisplay();
        }
        return true;
    }
}
