/*
 * Portal is a level-transition entity that never blocks movement. It stores where it leads (level
 * name, display name, destination portal id), its own id and its PortalType. Use sends the game to
 * the destination through Demon.SwitchToLevel. A close-on-use portal first becomes
 * DestinationOnly, which makes it unusable and forces it hidden in SetVisibilityLevel. The
 * destination fields, ids and type round-trip through XML, with the type stored as an integer.
 */
using System;
using System.Xml;

[UnityEngine.AddComponentMenu("Entity/Types/Portal")]
public class Portal : Entity{
    /// <summary>
    /// Saved as its integer value, so reordering or inserting members changes the meaning of
    /// existing save data.
    /// </summary>
    public enum PortalType
    {
        UpLevel,
        DownLevel,
        IntoBranch,
        OutOfBranch,
        DestinationOnly,
    }
    
    /// <summary>
    /// These serialized settings and m_description are not written by SaveToXmlNode; only the type
    /// can change at runtime, through Use.
    /// </summary>
    [UnityEngine.SerializeField]
    private bool m_closeOnUse = false;
    [UnityEngine.SerializeField]    
    private bool m_noReturnWarning = false;
      [UnityEngine.SerializeField]    
    private bool m_victoryPortal = false;
    [UnityEngine.SerializeField]    
    private PortalType m_portalType = PortalType.UpLevel;
    
    protected int m_destinationPortalId = 0;
    protected int m_portalId = 0;
    [UnityEngine.SerializeField]    
    protected string m_description = string.Empty;
    protected string m_destinationLevel = string.Empty;
    protected string m_destinationDisplayName = string.Empty;

    /// <summary>
    /// Backs the overridden uid property with this class's own field, which starts at -1.
    /// </summary>
    private int m_uid = -1;
    public Portal() {
    }

    public override bool collision
    {
        get
        {
            return false;
        }
    }
    public bool closeOnUse
    {
        get
        {
            return m_closeOnUse;
        }
    }
    public override string description
    {
        get { return m_description; }
    }
    public string destinationLevel
    {
        get { return m_destinationLevel; }
        set { m_destinationLevel = value; }
    }
    public string destinationDisplayName
    {
        get { return m_destinationDisplayName; }
        set { m_destinationDisplayName = value; }
    }
    protected override float drawHeight
    {
        get
        {
            return -1f;
        }
    }
    /// <summary>
    /// True for DownLevel, OutOfBranch and DestinationOnly; outBound returns exactly the opposite
    /// for every type.
    /// </summary>
    public bool inBound
    {
        get
        {
            if (portalType == PortalType.UpLevel || portalType == PortalType.IntoBranch)
            {
                return false;
            }
            return true;
        }
    }
    public bool noReturnWarning
    {
        get
        {
            return m_noReturnWarning;
        }
    }
    public bool outBound
    {
        get
        {
            if (portalType == PortalType.UpLevel || portalType == PortalType.IntoBranch)
            {
                return true;
            }
            return false;
        }
    }
    public int destinationPortalId
    {
        get { return m_destinationPortalId; }
        set { m_destinationPortalId = value; }
    }
    public int portalId
    {
        get { return m_portalId; }
        set { m_portalId = value; }
    }
    public PortalType portalType
    {
        get { return m_portalType; }
    }
    public override bool solid
    {
        get
        {
            return false;
        }
    }
    public bool victoryPortal
    {
        get
        {
            return m_victoryPortal;
        }
    }
    /// <summary>
    /// False only for DestinationOnly, which is where a close-on-use portal ends up after Use.
    /// </summary>
    public bool usable
    {
        get
        {
           return m_portalType != PortalType.DestinationOnly;
        }
    }
    public override int uid
    {
        get
        {
            return m_uid;
        }
        set
        {
            m_uid = value;
        }
    }

    /// <summary>
    /// Reads this class's elements before the base class reads the same node, and unknown names are
    /// ignored. Convert.ToInt32 throws on non-numeric text, and the portal type is a direct
    /// integer-to-enum cast.
    /// </summary>
    public override void LoadFromXmlNode(XmlNode node)
    {
        foreach( XmlNode childNode in node.ChildNodes)
        {
            switch (childNode.Name)
            {
                case "destinationLevel":
                    m_destinationLevel = childNode.InnerText;
                    break;
                case "destinationDisplayName":
                    m_destinationDisplayName = childNode.InnerText;
                    break;
                case "destinationPortalId":
                    m_destinationPortalId = Convert.ToInt32(childNode.InnerText);
                    break;
                case "portalId":
                    m_portalId = Convert.ToInt32(childNode.InnerText);
                    break;
                case "portalType":
                    m_portalType = (PortalType)Convert.ToInt32(childNode.InnerText);
                    break;
                default:
                    break;
            }
        }
        base.LoadFromXmlNode(node);
    }

    /// <summary>
    /// The type changes before SwitchToLevel runs, so from then on usable is false and a later save
    /// writes DestinationOnly; nothing in this class changes it back.
    /// </summary>
    public void Use()
    {
        if (closeOnUse)
        {
            // don't want to revert back to active
            m_portalType = PortalType.DestinationOnly;
        }
        
        Demon.SwitchToLevel(destinationLevel, destinationPortalId);
    }

    /// <summary>
    /// The type is written as its integer value, matching the cast in LoadFromXmlNode.
    /// </summary>
    public override XmlNode SaveToXmlNode(XmlDocument document)
    {
        XmlNode node = base.SaveToXmlNode(document);

        XmlUtility.AddInnerTextNode(node, "destinationLevel", destinationLevel);
        XmlUtility.AddInnerTextNode(node, "destinationDisplayName", destinationDisplayName);
        XmlUtility.AddInnerTextNode(node, "destinationPortalId", m_destinationPortalId.ToString());
        XmlUtility.AddInnerTextNode(node, "portalId", m_portalId.ToString());
        XmlUtility.AddInnerTextNode(node, "portalType", ((int)m_portalType).ToString());

        return node;
    }

    /// <summary>
    /// A DestinationOnly portal is treated as OutOfSight whatever level is passed in. The child
    /// loops reach only direct children of the transform, and visibility values other than the
    /// three handled leave the renderers as they are.
    /// </summary>
    public override void SetVisibilityLevel(VisibilityLevel visibilityLevel)
    {
        VisibilityLevel visibilityValue = visibilityLevel;
        // secret! locked!
        if (m_portalType == Portal.PortalType.DestinationOnly)
        {
            visibilityValue = VisibilityLevel.OutOfSight;
        }
        switch (visibilityValue)
        {
            case VisibilityLevel.OutOfSight:
                // Assumes a Renderer on the portal itself, while child Renderers are checked for
                // null before use.
                GetComponent<UnityEngine.Renderer>().enabled = false;
                // turn off particle systems
                foreach (UnityEngine.Transform child in transform)
                {
                    if (child.GetComponent<UnityEngine.Renderer>() != null)
                    {
                        child.GetComponent<UnityEngine.Renderer>().enabled = false;
                    }
                }
                break;
            case VisibilityLevel.Remembered:
                GetComponent<UnityEngine.Renderer>().enabled = true;
                TintedSprite rememberedTintedSprite = GetComponent<TintedSprite>();
                if (rememberedTintedSprite != null)
                {
                    // Remembered portals stay drawn but with a modified stored tint, and their
                    // children are hidden just as when out of sight.
                    rememberedTintedSprite.ApplyStoredTintWithModifier(0.1875f);
                }
                // turn off particle systems
                foreach (UnityEngine.Transform child in transform)
                {
                    if (child.GetComponent<UnityEngine.Renderer>() != null)
                    {
                        child.GetComponent<UnityEngine.Renderer>().enabled = false;
                    }
                }
                break;
            case VisibilityLevel.InSight:
                GetComponent<UnityEngine.Renderer>().enabled = true;
                TintedSprite inSightTintedSprite = GetComponent<TintedSprite>();
                if (inSightTintedSprite != null)
                {
                    // In sight restores the stored tint and shows every direct child's Renderer
                    // again.
                    inSightTintedSprite.ResetToStoredTint();
                }
                // turn on particle systems
                foreach (UnityEngine.Transform child in transform)
                {
                    if (child.GetComponent<UnityEngine.Renderer>() != null)
                    {
                        child.GetComponent<UnityEngine.Renderer>().enabled = true;
                    }
                }
                break;
        }
    }
}   
