/*
 * Extends the base entity with naming, faction, rank display and saved state for a character.
 * Display names are built from an optional prefix plus either a nickname or the base message name.
 * Changing the faction removes a charm enchantment and refreshes a faction indicator child, and
 * setting the prefix refreshes a rank indicator child. A stored roll feeds GetStaticRandom and is
 * saved and loaded with the other fields as XML. Relink refreshes both indicators again because
 * their state depends on other components.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Xml;

[AddComponentMenu("Entity/Types/Character")]
public class Character : Entity
{
	public const int	k_heroDamageAndHealingModifier = 200;
	public const int	k_heroResourceSpendingModifier = 50;
	public const int	k_heroIncomingDamageAndStatusModifier = 50;
	public const int	k_heroExperienceValueModifier = 400;
	public const int	k_minionDamageStatusAndHealingModifier = 50;
	public const int	k_minionIncomingDamageAndStatusModifier = 200;
	public const int	k_minionExperienceValueModifier = 25;
	public const int	k_modifiedExperienceValueModifier = 125;
	
	[SerializeField] protected CharacterRank		m_rank;
	[SerializeField] protected Gender				m_gender;
	[SerializeField] protected CharacterModifier	m_passedModifier;
	[SerializeField] protected int					m_characterModifierAdjustIfLeader;
	[SerializeField] protected int					m_groupModifierAdjustIfLeader;
	[SerializeField] protected Faction				m_faction = Faction.Enemy;

	protected int			m_alternateColor;
	protected string		m_nickname = String.Empty;
	protected string		m_prefix = String.Empty;
	
	/// <summary>
	/// Holds the roll that the next GetStaticRandom call will use. Each reseed here keeps it in 0
	/// to 65535, and it is saved so that a reloaded game produces the same next result.
	/// </summary>
	protected int	m_storedRandom;
	
	
	public int					alternateColor					{ get { return m_alternateColor; }
																  // Setting the color swaps the renderer material at
																  // once, and this also happens when the value is
																  // loaded from XML.
																  set { m_alternateColor = value; UpdateMaterial(); } }
	public int					characterModifierAdjustIfLeader	{ get { return m_characterModifierAdjustIfLeader; } }
	public override bool		collision						{ get { return true; } }
	public string				defaultName						{ get { return base.messageName; } }
	/// <summary>
	/// Unlike fullName, this ignores any nickname because it uses the base message name. It joins
	/// the capitalized prefix and name with a space, or returns the capitalized name alone when
	/// there is no prefix.
	/// </summary>
	public string				defaultFullName					{ get { if (this.prefix != String.Empty) { return GrammarUtility.Capitalize(this.prefix) + " " + GrammarUtility.Capitalize(this.defaultName); }
																										else { return GrammarUtility.Capitalize(this.defaultName); } } }
	/// <summary>
	/// Strips the "(Clone)" suffix that Unity adds to instantiated objects, so spawned copies look
	/// up the same description entry as their prefab.
	/// </summary>
	public override string		description						{ get { return (CharacterDescriptions.GetCharacterDescription(this.name.Replace("(Clone)", String.Empty))); } }
	protected override float	drawHeight						{ get { return (-7.0f); } }
	public override Faction		faction							{ get { return m_faction; }
																  // The charm is removed only when the faction
																  // actually changes, so assigning the current faction
																  // again keeps it.
																  set {	if (m_faction != value && this.enchantable != null &&
																			this.enchantable.HasEnchantment(EnchantmentType.Charm)) { this.enchantable.RemoveEnchantment(EnchantmentType.Charm); }
																		m_faction = value;
																		this.UpdateFactionIndicator(); } }
	public string				fullName						{ get { if (this.prefix != String.Empty) { return GrammarUtility.Capitalize(this.prefix) + " " + GrammarUtility.Capitalize(this.messageName); }
																										else { return GrammarUtility.Capitalize(this.messageName); } } }
	public override Gender		gender							{ get { return (m_gender); } }
	public int					groupModifierAdjustIfLeader		{ get { return (m_groupModifierAdjustIfLeader); } }
	/// <summary>
	/// A non-empty nickname replaces the base name here and therefore also in fullName.
	/// </summary>
	public override string		messageName						{ get { if (this.nickname != String.Empty) { return (this.nickname); } return (base.messageName); } }
	public string				nickname						{ get { return (m_nickname); }
																  set { m_nickname = value; } }
	public CharacterModifier	passedModifier					{ get { return m_passedModifier; }
																  set { m_passedModifier = value; } }
	public string				prefix							{ get { return m_prefix; }
																  set { m_prefix = value; this.UpdateRankIndicator(); } }
	public override CharacterRank	rank						{ get { return (m_rank); } }
	public override bool		solid							{ get { return false; } }
	
	private int					m_uid = -1;
	public override int			uid								{ get { return m_uid;}
																  set { m_uid = value; } }
	
	/// <summary>
	/// Returns a result derived from the roll stored earlier rather than a fresh one, then rerolls
	/// for the next call. For example, a stored 1000 with a range of 5 to 10 gives 1000 % 5 + 5 =
	/// 5. An empty or inverted range returns minInclusive and leaves the stored roll unchanged.
	/// </summary>
	public int GetStaticRandom(int minInclusive, int maxExclusive)
	{
		// Can't calculate range?  Just return the minimum.
		int Range = maxExclusive - minInclusive;
		if (Range <= 0) { return (minInclusive); }
		
		// Use the static random to pick a random number between the range, add the bounds, then save a new one for next call.
		int	ReturnVal = (m_storedRandom % Range) + minInclusive;
		
		// Random.Range with ints excludes its upper bound, so UInt16.MaxValue + 1 (65536) makes
		// rolls cover 0 to 65535.
		m_storedRandom = UnityEngine.Random.Range(0, UInt16.MaxValue + 1);
		return (ReturnVal);
	}
	
	public override void	Initialize()
	{
		base.Initialize();
		
		// We have to randomize since the default one is always based on the seed.  Save for next time.
		m_storedRandom = UnityEngine.Random.Range(0, UInt16.MaxValue + 1);
		UpdateRankIndicator();
	}
	
	/// <summary>
	/// Unlike Initialize, this does not call base.Initialize. It initializes each component that
	/// exists, then refreshes both indicators and the stored roll.
	/// </summary>
	public void	InitializeForViewing()
	{
		if (this.abilitySet != null) { this.abilitySet.Initialize(); }
		if (this.attributes != null) { this.attributes.Initialize(); }
		if (this.damageable != null) { this.damageable.Initialize(); }
		if (this.inventory != null) { this.inventory.Initialize(); }
		if (this.resistances != null) { this.resistances.Initialize(); }
		this.UpdateFactionIndicator();
		
		// We have to randomize since the default one is always based on the seed.  Save for next time.
		m_storedRandom = UnityEngine.Random.Range(0, UInt16.MaxValue + 1);
		UpdateRankIndicator();
	}
	
	/// <summary>
	/// Reads this class's elements before the base load, and element names it does not know are
	/// ignored. Because the property setters run here, loading alternateColor, faction and prefix
	/// also updates the material and the indicators.
	/// </summary>
	public override void	LoadFromXmlNode(XmlNode node)
	{
		foreach (XmlNode childNode in node.ChildNodes)
		{
			switch (childNode.Name)
			{
				case "alternateColor":	this.alternateColor = Convert.ToInt32(childNode.InnerText); break;
				case "nickname":		this.nickname = childNode.InnerText; break;
				// Enum.Parse throws if the text is not a Faction member name.
				case "faction":			this.faction = (Faction)Enum.Parse(typeof(Faction), childNode.InnerText); break;
				case "prefix":			this.prefix = childNode.InnerText; break;
				case "passedModifier":
					string Name = childNode.InnerText;
					// Any name other than "none" must match a prefab under Prefabs/Modifier in
					// Resources that carries a CharacterModifier component.
					if (Name != "none") { m_passedModifier = ((GameObject)Resources.Load("Prefabs/Modifier/" + Name)).GetComponent<CharacterModifier>(); }
					break;
				case "storedRandom":	m_storedRandom = Convert.ToInt32(childNode.InnerText); break;
			}
		}
		
		base.LoadFromXmlNode(node);
	}
	
	public override void	Relink(Dictionary<int, Entity> linkData)
	{
		base.Relink(linkData);
		
		// These can only be relike now since they require components to determine their state.
		this.UpdateRankIndicator();
		this.UpdateFactionIndicator();
	}
	
	/// <summary>
	/// Appends this class's fields to the node the base builds. Each field is written under the
	/// element name that LoadFromXmlNode reads back.
	/// </summary>
	public override XmlNode	SaveToXmlNode(XmlDocument document)
	{
		XmlNode		Node = base.SaveToXmlNode(document);
		
		XmlUtility.AddInnerTextNode(Node, "alternateColor", m_alternateColor.ToString());
		
		XmlUtility.AddInnerTextNode(Node, "nickname", m_nickname);
		XmlUtility.AddInnerTextNode(Node, "faction", m_faction.ToString());
		XmlUtility.AddInnerTextNode(Node, "prefix", m_prefix);
		// The modifier is stored by its object name, which the load uses as the prefab name.
		// Nothing is written when it is null.
		if (m_passedModifier != null) { XmlUtility.AddInnerTextNode(Node, "passedModifier", m_passedModifier.name); }
		
		XmlUtility.AddInnerTextNode(Node, "storedRandom", m_storedRandom.ToString());
		
		return (Node);
	}
	
	protected override void UpdateFactionIndicator()
	{
		FactionIndicator	Indicator = this.GetComponentInChildren<FactionIndicator>();
		// An existing indicator child is always reused. A new one is created only for non-enemy
		// factions, so an enemy that already has one keeps it and has it set to the enemy faction.
		if (Indicator == null && this.faction != Faction.Enemy)
		{
			// Enemies don't get this indicator, everyone else does.
			Indicator = ((GameObject)Instantiate(Resources.Load("Prefabs/UI/Entity/FactionIndicator"))).GetComponent<FactionIndicator>();
			
			// Put it in front, parent it, and set it.
			Vector3		FindicatorPos = this.transform.position;
			FindicatorPos.z -= 0.25f;
			Indicator.transform.position = FindicatorPos;
			Indicator.transform.parent = this.transform;
			Indicator.SetFaction(this, m_faction);
			// Copies the character's renderer visibility so a hidden character does not show its
			// indicator.
			Indicator.GetComponent<Renderer>().enabled = (this.GetComponent<Renderer>().enabled);
		}
		else if (Indicator != null)
		{
			// If they're an enemy, don't differentiate.  If they're something else, adjust to match them.
			Indicator.SetFaction(this, m_faction);
			Indicator.GetComponent<Renderer>().enabled = (this.GetComponent<Renderer>().enabled);
		}
	}
	
	protected void	UpdateMaterial()
	{
		// Does nothing when there is no renderer; otherwise the color index selects the material
		// from CharacterMaterialSet.
		if (this.GetComponent<Renderer>() != null) { this.GetComponent<Renderer>().material = CharacterMaterialSet.GetMaterial(this.alternateColor); }
	}
	
	protected void UpdateRankIndicator()
	{
		RankIndicator	Indicator = this.GetComponentInChildren<RankIndicator>();
		if (Indicator == null)
		{
			// Once an indicator exists it is kept and refreshed even if none of these conditions
			// still hold.
			if (this.rank == CharacterRank.Hero || this.rank == CharacterRank.Minion || this.unique || this.prefix != String.Empty)
			{
				// Decorations go on units and uniques AND units with specific prefixes (like champions).
				Indicator = ((GameObject)Instantiate(Resources.Load("Prefabs/UI/Entity/RankIndicator"))).GetComponent<RankIndicator>();
			
				// Put it in front, parent it, and set it.
				Vector3		RindicatorPos = this.transform.position;
				RindicatorPos.z -= 0.25f;
				Indicator.transform.position = RindicatorPos;
				Indicator.transform.parent = this.transform;
				Indicator.SetRank(this);
				Indicator.GetComponent<Renderer>().enabled = (this.GetComponent<Renderer>().enabled);
			}
		}
		else
		{
			// If they're a standard, don't differentiate.  If they're something else, adjust to match them.
			Indicator.SetRank(this);
			Indicator.GetComponent<Renderer>().enabled = (this.GetComponent<Renderer>().enabled);
		}
	}
	
	/// <summary>
	/// Unique takes precedence over rank. A unique hero shows Hero, a unique Summoner shows
	/// Summoner, and any other unique shows Unique. A non-unique minion shows Minion, and any other
	/// character writes nothing and leaves the text color unchanged.
	/// </summary>
	public void	WriteRankTag(TextArea textArea, string prefix = " ", bool usePadding = false)
	{
		string	Tag = String.Empty;
		if (unique) // Both minions and heroes can be unique, so check for it first.
		{
			if (rank == CharacterRank.Hero)	{ textArea.SetTextColor(new Color32(255, 224, 64, 255)); Tag = "(Hero)"; }
			else if (this is Summoner)		{ textArea.SetTextColor(new Color32(255, 32, 32, 255)); Tag = "(Summoner)"; }
			else 							{ textArea.SetTextColor(new Color32(192, 192, 192, 255)); Tag = "(Unique)"; }
		}
		else if (rank == CharacterRank.Minion)	{ textArea.SetTextColor(new Color32(32, 64, 255, 255)); Tag = "(Minion)"; }
		
		if (Tag == String.Empty) { return; }
		// PadRight(10) pads the tag to ten characters so columns line up; the prefix itself is not
		// padded.
		if (usePadding) { textArea.Write(prefix + Tag.PadRight(10)); }
		else			{ textArea.Write(prefix + Tag); }
	}
}
