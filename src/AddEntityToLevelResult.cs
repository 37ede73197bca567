/*
 * Places an entity into the active level at a given cell and announces its sudden arrival in the
 * log.
 */
using UnityEngine;

public class AddEntityToLevelResult : Result
{
    protected Entity m_entity;

    /// <summary>
    /// (-1, -1) is only the field default; the constructor always replaces it with the passed
    /// position.
    /// </summary>
    protected IVector2 m_position = new IVector2(-1, -1);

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

    public AddEntityToLevelResult(Entity entity, IVector2 position)
    {
        m_entity = entity;
        m_position = position;
    }

    public override bool Process()
    {
        Demon.activeLevel.AddEntity(m_entity, m_position);
        // The message is always Caution-coloured, whatever the entity's faction.
        MessageLog.AddMessage(GrammarUtility.CreateActionMessage(m_entity, null, "appear", " out of nowhere!"), MessageColor.Caution);
        return true;
    }
}
