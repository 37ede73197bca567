using UnityEngine;
using System.Xml;

/// <summary>
/// Base for components that sit beside an Entity and persist their own state as XML.
/// </summary>
public abstract class EntityComponent : MonoBehaviour
{
    Entity m_entity;
    public Entity entity
    {
        get { return m_entity; }
    }

    // Must always have this to load the data from save strings
    public abstract void LoadFromXmlNode(XmlNode node);
    // Must always have this to save data to a save string
    public abstract XmlNode SaveToXmlNode(XmlDocument document);

    /// <summary>
    /// Awake is public and not virtual, so subclasses must not hide it; the entity lookup has to
    /// run before _Awake so subclass setup can use entity.
    /// </summary>
    public void Awake()
    {
        m_entity = GetComponent<Entity>();
        _Awake();
    }

    public virtual void _Awake() {} // Subclasses can use this to do specific initialization
}
