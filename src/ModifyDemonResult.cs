/// <summary>
/// Applies a character modifier to the target and announces it. The party display is refreshed only
/// when the target is in the player's stable. forceNextFrame and heavy are both true.
/// </summary>
public class ModifyDemonResult : Result
{
    protected Entity m_source = null;
    protected Character m_target = null;
    protected CharacterModifier m_modifier = null;

    public ModifyDemonResult(Entity source, Character target, CharacterModifier modifier)
    {
        m_source = source;
        m_target = target;
        m_modifier = modifier;
    }

    public override bool forceNextFrame
    {
        get { return true; }
    }

    public override bool heavy
    {
        get { return true; }
    }
    
    public override bool requiresPlayerInput
    {
        get { return false; }
    }

    public override bool Process()
    {
        m_modifier.Apply(m_target, true, true);
        MessageLog.AddMessage(GrammarUtility.CreateActionMessage(m_target, null, "undergo", " a significant change!"), MessageColor.VeryGood, false);
        // Targets outside the player's stable are changed, but the party display is not redrawn.
        if (Demon.player.StableContains(m_target) == true)
        {
            Demon.RefreshPartyDisplay();
        }
        return true;
    }
}
