/*
 * Holds an entity and an active ability, set once by the constructor and exposed through get-only
 * properties.
 */
using UnityEngine;

public class ReactionData
{
    protected Entity m_entity;
    protected ActiveAbility m_activeAbility;

    public ReactionData(Entity initEntity, ActiveAbility initAbility)
    {
        m_entity = initEntity;
        m_activeAbility = initAbility;
    }

    public Entity entity { get { return (m_entity); } }
    public ActiveAbility activeAbility { get { return (m_activeAbility); } }
}
