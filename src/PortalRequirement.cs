/*
 * Describes a portal that a given level must contain: which prefab to use, where it leads, and the
 * ids that pair it with the portal it arrives at. ActivateLevel hands the requirements matching a
 * level to that level while it is being created, and CreatePortal turns one requirement into a
 * live Portal. The DungeonManager save writes each requirement with SaveToXmlNode under
 * PortalRequirements and reads it back with LoadFromXmlNode.
 */
using UnityEngine;
using System.Xml;

public class PortalRequirement
{
	public PortalRequirement()
	{
	}

	/// <summary>
	/// The destination portal id is stored as given, with no check that a portal with that id
	/// exists.
	/// </summary>
	public PortalRequirement(string initAssetPath, string initLevelRequired, string initDestination, string initDestinationDisplayName, int destinationPortalId, int initPortalId)
	{
		m_assetPath = initAssetPath;
		m_levelRequired = initLevelRequired;
		m_destination = initDestination;
		m_destinationDisplayName = initDestinationDisplayName;
		m_destinationPortalId = destinationPortalId;
		m_portalId = initPortalId;
	}

	// Properties
	public string assetPath
	{
		get { return m_assetPath; }
		set { m_assetPath = value; }
	}

	public string levelRequired
	{
		get { return m_levelRequired; }
		set { m_levelRequired = value; }
	}

	public string destination
	{
		get { return m_destination; }
		set { m_destination = value; }
	}

	public string destinationDisplayName
	{
		get { return m_destinationDisplayName; }
		set { m_destinationDisplayName = value; }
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

	// Methods
	public Portal CreatePortal()
	{
		// The asset path is relative to the Prefabs folder under Resources, and the loaded prefab
		// must carry a Portal component.
		GameObject objectClone = (GameObject)GameObject.Instantiate(Resources.Load("Prefabs/" + m_assetPath));
		Portal portal = objectClone.GetComponent<Portal>();

		portal.destinationLevel = m_destination;
		portal.destinationDisplayName = m_destinationDisplayName;
		portal.destinationPortalId = m_destinationPortalId;
		portal.portalId = m_portalId;

		// Initialize is called only after every destination field and id has been copied onto the
		// portal.
		portal.Initialize();

		return portal;
	}

	/// <summary>
	/// Fills fields from child elements named like the properties. Missing elements keep their
	/// defaults, empty strings or 0, and unknown elements are ignored.
	/// </summary>
	public void LoadFromXmlNode(XmlNode node)
	{
		foreach (XmlNode child in node.ChildNodes)
		{
			switch (child.Name)
			{
				case "assetPath": 
					assetPath = child.InnerText;
					break;
				case "levelRequired": 
					levelRequired = child.InnerText;
					break;
				case "destination": 
					destination = child.InnerText;
					break;
				case "destinationDisplayName": 
					destinationDisplayName = child.InnerText;
					break;
				case "destinationPortalId": 
					destinationPortalId = System.Convert.ToInt32(child.InnerText);
					break;
				case "portalId": 
					portalId = System.Convert.ToInt32(child.InnerText);
					break;
			}
		}
	}

	/// <summary>
	/// Writes all six values using the same element names LoadFromXmlNode reads, so a saved
	/// requirement loads back unchanged.
	/// </summary>
	public XmlNode SaveToXmlNode(XmlDocument document)
	{
		XmlNode childNode = document.CreateElement("PortalRequirement");

		XmlUtility.AddInnerTextNode(childNode, "assetPath", assetPath);
		XmlUtility.AddInnerTextNode(childNode, "levelRequired", levelRequired);
		XmlUtility.AddInnerTextNode(childNode, "destination", destination);
		XmlUtility.AddInnerTextNode(childNode, "destinationDisplayName", destinationDisplayName);
		XmlUtility.AddInnerTextNode(childNode, "destinationPortalId", destinationPortalId.ToString());
		XmlUtility.AddInnerTextNode(childNode, "portalId", portalId.ToString());

		return childNode;
	}

	// Variables
	private	int	m_destinationPortalId;
	private int m_portalId;

	private string m_assetPath = string.Empty;				// resources path relative to 'Prefabs' folder
	private string m_levelRequired = string.Empty;				// level where portal is present
	private string m_destination = string.Empty;				// name of level portal leads to
	private string m_destinationDisplayName = string.Empty;		// display name of level portal leads to
}
