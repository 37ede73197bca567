/*
 * Keeps one enchantment's type, source entity and remaining duration, and writes them to and reads
 * them from XML. Loading stores only the source's uid, so Relink must run afterwards with a
 * uid-to-entity map to restore source.
 */
using System.Xml;
using UnityEngine;
using System.Collections.Generic;

public class EnchantmentData
{
    protected int m_duration;
    protected Entity m_source;
    protected EnchantmentType m_type;

    /// <summary>
    /// -1 until a sourceUid element is loaded; Relink changes source only when the map holds this
    /// key.
    /// </summary>
    protected int m_sourceUid = -1;

    public EnchantmentData()
    {
    }

    public EnchantmentData(EnchantmentType initType, Entity initSource, int initDuration)
    {
        m_type = initType;
        source = initSource;
        duration = initDuration;
    }

    public int duration
    {
        get { return m_duration; }
        set { m_duration = value; }
    }

    public Entity source
    {
        get { return m_source; }
        set { m_source = value; }
    }

    public EnchantmentType type
    {
        get { return m_type; }
    }

    /// <summary>
    /// Elements with other names are skipped, and absent ones leave their fields unchanged.
    /// </summary>
    public void LoadFromXmlNode(XmlNode node)
    {
        foreach (XmlNode childNode in node.ChildNodes)
        {
            switch (childNode.Name)
            {
                case "enchantmentType":
                    // Enum.Parse throws if the text names no EnchantmentType member.
                    m_type = (EnchantmentType) System.Enum.Parse(typeof (EnchantmentType), childNode.InnerText);
                    break;
                case "sourceUid":
                    m_sourceUid = System.Convert.ToInt32(childNode.InnerText);
                    break;
                case "duration":
                    m_duration = System.Convert.ToInt32(childNode.InnerText);
                    break;
            }
        }
    }

    public void Relink(Dictionary<int, Entity> linkData)
    {
        if (linkData.ContainsKey(m_sourceUid))
        {
            source = linkData[m_sourceUid];
        }
    }

    public XmlNode SaveToXmlNode(XmlDocument document)
    {
        XmlNode node = document.CreateElement("EnchantmentData");
        
        XmlUtility.AddInnerTextNode(node, "enchantmentType",m_type.ToString());
        
        // An entity with uid -1, or no source, writes no sourceUid, so it reloads without a
        // source.
        if (source != null && source.uid != -1)
            XmlUtility.AddInnerTextNode(node, "sourceUid", source.uid.ToString());
    
        XmlUtility.AddInnerTextNode(node, "duration",duration.ToString());

        return node;
    }
}
