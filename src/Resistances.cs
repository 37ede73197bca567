using UnityEngine;
using System.Collections.Generic;
using System.Xml;

/// <summary>
/// A component which manages the resistances of an entity.
/// </summary>
[AddComponentMenu("Entity/Components/Resistances")]
public class Resistances : EntityComponent 
{
	// Resistance values
	public const int k_WeakMagical    = 100 + (100 / 4);
	public const int k_WeakPhysical   = 100 + (100 / 4);
	public const int k_Normal         = 100;
	public const int k_ResistantPhysical = 50;
    public const int k_ResistantMagical = 50;
    public const int k_Immune         =   0;

    public const int k_magicalImmunityHealthPenalty = -5;
    public const int k_physicalImmunityHealthPenalty = -6;

    public const int k_magicalResistanceHealthPenalty = -3;
    public const int k_physicalResistanceHealthPenalty = -4;

    public const int k_magicalWeaknessHealthBonus = 2;
    public const int k_physicalWeaknessHealthBonus = 3;

    public const int k_noWeaknessPenalty = -10;

	/// <summary>
	/// The colors associated with each resistance type.
	/// </summary>
	public static Color32[] k_resistanceTypeColors = new Color32[]
	{
		new Color32(160, 160, 160, 255),		// None
		new Color32(160, 160, 160, 255),		// RTSlash
		new Color32(160, 160, 160, 255),		// RTImpact
		new Color32(160, 160, 160, 255),		// RTPierce
		new Color32(255, 128, 0, 255),			// RTFire
		new Color32(0, 128, 255, 255),			// RTIce
		new Color32(255, 224, 0, 255),			// RTElectricity
		new Color32(128, 32, 0, 255),			// RTBody
		new Color32(128, 255, 255, 255),		// RTMind
		new Color32(255, 224, 160, 255),		// RTLight
		new Color32(128, 0, 64, 255),			// RTDark
		new Color32(80, 80, 80, 255),			// RTNeutral
		new Color32(128, 255, 0, 255),			// RTBuff
		new Color32(0, 128, 255, 255),			// RTDebuff
		new Color32(0, 64, 128, 255),			// RTDefense
		new Color32(0, 224, 0, 255),			// RTHealing
		new Color32(32, 128, 0, 255),			// RTMatter
	};
	
	///////////////////////
    // RESISTANCE GROUPS //
    ///////////////////////
    public static LinkedList<ResistanceType> k_physicalResistanceTypes = new LinkedList<ResistanceType>(
        new ResistanceType[]
        {
        	ResistanceType.Slash,
			ResistanceType.Impact,
			ResistanceType.Pierce,
        });

    public static LinkedList<ResistanceType> k_magicalResistanceTypes = new LinkedList<ResistanceType>(
        new ResistanceType[]
        {
        	ResistanceType.Body,
			ResistanceType.Buff,
			ResistanceType.Dark,
			ResistanceType.Debuff,
			ResistanceType.Electricity,
			ResistanceType.Fire,
			ResistanceType.Healing,
			ResistanceType.Ice,
			ResistanceType.Light,
			ResistanceType.Mind,
			ResistanceType.Matter
        });

    public static LinkedList<ResistanceType> k_alwaysNormalResistanceTypes = new LinkedList<ResistanceType>(
        new ResistanceType[] 
        {
			ResistanceType.Buff,
			ResistanceType.Debuff,
			ResistanceType.Defense,
			ResistanceType.Healing,
			ResistanceType.None,
			ResistanceType.Count,
        });

    /////////////
    // MACHINE //
    /////////////
	[SerializeField] protected bool m_applyHealthModifier = true;
	
	// Physical Resistances
	[SerializeField] protected ResistanceLevel m_slash;
	[SerializeField] protected ResistanceLevel m_impact;
	[SerializeField] protected ResistanceLevel m_pierce;
	
	// Elemental Resistances
	[SerializeField] protected ResistanceLevel m_fire;
	[SerializeField] protected ResistanceLevel m_ice;
	[SerializeField] protected ResistanceLevel m_electricity;
	
	// Magical Resistances
	[SerializeField] protected ResistanceLevel m_body;
	[SerializeField] protected ResistanceLevel m_mind;
	[SerializeField] protected ResistanceLevel m_light;
	[SerializeField] protected ResistanceLevel m_dark;
	[SerializeField] protected ResistanceLevel m_matter;
	[SerializeField] protected ResistanceLevel m_data;
	
	protected System.Collections.Generic.List<ResistanceLevel> m_resistanceLevels = new System.Collections.Generic.List<ResistanceLevel>((int)ResistanceType.Count);
	
	protected int m_healthModifier;
	protected int m_resistanceWeight;
	
	#region Properties
	public bool appliesHealthModifier
	{
		get { return m_applyHealthModifier; }
	}
	
	public int healthModifier
	{
		get { return m_applyHealthModifier ? m_healthModifier : 0; }
	}
	public int resistanceWeight
	{
		get { return m_resistanceWeight; }
	}
	#endregion

	#region MonoBehaviour
	
	/// <summary>
	/// The order of the Adds must match the ResistanceType values, because every lookup indexes
	/// this list by (int)type. Fixed Normal entries fill the slots with no serialized field.
	/// </summary>
	override public void _Awake () 
	{
		// Add in the default resistance types
        m_resistanceLevels.Add(ResistanceLevel.Normal);     // 0
        // Physical
        m_resistanceLevels.Add(m_slash);        // 1
		m_resistanceLevels.Add(m_impact);       // 2
        m_resistanceLevels.Add(m_pierce);       // 3
        // Elemental
		m_resistanceLevels.Add(m_fire);         // 4
        m_resistanceLevels.Add(m_ice);          // 5
        m_resistanceLevels.Add(m_electricity);  // 6
        // Magical
        m_resistanceLevels.Add(m_body);         // 7
        m_resistanceLevels.Add(m_mind);         // 8
        m_resistanceLevels.Add(m_light);        // 9
        m_resistanceLevels.Add(m_dark);         // 10
        // Neutral/Status Values
        m_resistanceLevels.Add(ResistanceLevel.Normal);     // 11
        m_resistanceLevels.Add(ResistanceLevel.Normal);     // 12
        m_resistanceLevels.Add(ResistanceLevel.Normal);     // 13
        m_resistanceLevels.Add(ResistanceLevel.Normal);     // 14
        m_resistanceLevels.Add(m_data);         // 15
        m_resistanceLevels.Add(m_matter);       // 16

		// This runs after the list is filled, because ComputeHealthModifier reads every index
		// below ResistanceType.Count.
		ComputeHealthModifier();
	}
	
	/// <summary>
	/// Computes the health modifier associated with the current resistances.
	/// </summary>
    protected void ComputeHealthModifier()
	{
		// Weak entries add to the health modifier but not to the resistance weight. If no type is
		// Weak, both values take k_noWeaknessPenalty.
		bool weakFound = false;
		m_resistanceWeight = 0;
        m_healthModifier = 0;

        // Example: Slash Resistant, Fire Weak, all others Normal gives a modifier of -4 + 2 = -2
        // and a weight of -4. If every type is Normal, both values are -10.
        for (int i = 0; i < (int)ResistanceType.Count; i++)
		{
            ResistanceLevel level = m_resistanceLevels[i];
			
            m_healthModifier += GetHealthModifierForResistanceTypeAndLevel((ResistanceType)i, level);
			
			// The weight counts only the costs of resistances and immunities, so a creature's
			// weaknesses never offset its weight.
			if (level != ResistanceLevel.Weak)
				m_resistanceWeight += GetHealthModifierForResistanceTypeAndLevel((ResistanceType)i, level);
			else
				weakFound = true;
        }
		
		if (!weakFound)
		{
			m_resistanceWeight += k_noWeaknessPenalty;
            m_healthModifier += k_noWeaknessPenalty;
		}
		
		// The value is still reset here, although the healthModifier property also returns 0 when
		// the flag is off. This keeps the field itself at 0 too.
		if (!m_applyHealthModifier)
			m_healthModifier = 0;
	}

    /// <summary>
    /// Slash, Impact and Pierce use the physical constants. Every other type, including Neutral and
    /// Data, uses the magical ones. Normal, and any other level, adds 0.
    /// </summary>
    public static int GetHealthModifierForResistanceTypeAndLevel(ResistanceType type, ResistanceLevel level)
    {
        if (type == ResistanceType.Slash || type == ResistanceType.Impact || type == ResistanceType.Pierce)
        {
            if (level == ResistanceLevel.Immune)
                return k_physicalImmunityHealthPenalty;
            else if (level == ResistanceLevel.Resistant)
                return k_physicalResistanceHealthPenalty;
            else if (level == ResistanceLevel.Weak)
                return k_physicalWeaknessHealthBonus;
        }
        else
        {
            if (level == ResistanceLevel.Immune)
                return k_magicalImmunityHealthPenalty;
            else if (level == ResistanceLevel.Resistant)
                return k_magicalResistanceHealthPenalty;
            else if (level == ResistanceLevel.Weak)
                return k_magicalWeaknessHealthBonus;
        }
        // Normal, and any level not handled above, changes neither the health modifier nor the
        // weight.
        return 0;
    }
	
	#endregion

	#region Machine
	
	/// <summary>
	/// Initializes the resistances of the entity.
	/// </summary>
	public void Initialize()
	{
	}
	
	/// <summary>
	/// Gets the ResistanceLevel, before enchantment and brand adjustments, at which the entity resists the indicated attack.
	/// Allows UI screens to display base level resists.
	/// </summary>
	/// <returns>The ResistanceLevel at which the entity resists the indicated attack.</returns>
	/// <param name="resistance">The ResistanceType being accounted for.</param>
	public ResistanceLevel GetBaseResistanceLevel (ResistanceType resistance)
	{
        // This reads the stored level directly, with no bounds check. The type must be below the
        // list's Count.
        return m_resistanceLevels[(int)resistance];
	}
	
	/// <summary>
	/// Gets the ResistanceLevel at which the entity resists the indicated attack.
	/// </summary>
	/// <returns>The ResistanceLevel at which the entity resists the indicated attack.</returns>
	/// <param name="resistance">The ResistanceType being accounted for.</param>
	public ResistanceLevel GetResistanceLevel (ResistanceType resistance)
	{
		// The physical case below applies Stone before Hex. Stone raises any non-Weak level to
		// Normal, or to Weak if Hex is also active. Hex alone lowers a level by one step:
		// Resistant to Normal, Normal to Weak. Immune and Weak stay as they are.
		ResistanceLevel level = ResistanceLevel.Normal;
		
		switch (resistance) 
		{
		case ResistanceType.Slash:
		case ResistanceType.Impact:
		case ResistanceType.Pierce:
			if (entity.enchantable != null)
			{
				// Stone never lifts a Weak physical level. A Weak stored level falls through to
				// the Hex branch and stays Weak.
				if (entity.enchantable.HasEnchantment(EnchantmentType.Stone) && m_resistanceLevels[(int)resistance] != ResistanceLevel.Weak)
				{
					if (entity.enchantable.HasEnchantment(EnchantmentType.Hex))
						level = ResistanceLevel.Weak;
					else
						level = ResistanceLevel.Normal;
				}
				else if (entity.enchantable.HasEnchantment(EnchantmentType.Hex))
				{
					if (m_resistanceLevels[(int)resistance] == ResistanceLevel.Resistant)
						level = ResistanceLevel.Normal;
					else if (m_resistanceLevels[(int)resistance] == ResistanceLevel.Normal)
						level = ResistanceLevel.Weak;
					else
						level = m_resistanceLevels[(int)resistance];
				}
				else
					level = m_resistanceLevels[(int)resistance];
			}
			else
				level = m_resistanceLevels[(int)resistance];
			break;
			
		case ResistanceType.Fire:
		case ResistanceType.Ice:
		case ResistanceType.Electricity:
			// Stone takes precedence over Auraward. A Stone entity with a non-Weak elemental level
			// reads as Normal even when Auraward would grant Resistant.
			if (entity.enchantable != null && entity.enchantable.HasEnchantment(EnchantmentType.Stone) && m_resistanceLevels[(int)resistance] != ResistanceLevel.Weak)
				level = ResistanceLevel.Normal;
			else if (entity.abilitySet != null &&
				entity.abilitySet.HasPassiveFlag(PassiveFlag.Auraward) && 
				(entity.abilitySet.lastUsedAbility.resistanceType == ResistanceType.Fire ||
				entity.abilitySet.lastUsedAbility.resistanceType == ResistanceType.Electricity ||
				entity.abilitySet.lastUsedAbility.resistanceType == ResistanceType.Ice) && 
				m_resistanceLevels[(int)resistance] < ResistanceLevel.Resistant)
			{
				// Auraward only raises levels below Resistant. An already Resistant or Immune
				// level keeps its stored value through the final else.
				level = ResistanceLevel.Resistant;
			}
			else
				level = m_resistanceLevels[(int)resistance];
			break;
			
		case ResistanceType.Matter:
			if (entity.enchantable != null && entity.enchantable.HasEnchantment(EnchantmentType.Stone) && m_resistanceLevels[(int)resistance] != ResistanceLevel.Weak)
				level = ResistanceLevel.Normal;
			else
				level = m_resistanceLevels[(int)resistance];
			break;
			
		default:
			// Types outside the stored range read as Normal rather than throwing.
			if ((int)resistance < m_resistanceLevels.Count)
				level = m_resistanceLevels[(int)resistance];
			else
				level = ResistanceLevel.Normal;
			break;
		}

		// Brand adjustment
		if (entity.brandable != null)
		{
			// Get the value of the brand
			int brandAdjustment = entity.brandable.GetResistAdjust(resistance);

			// Only the exact brand values 25, 50, 100 (compared through k_Normal) and -25 change
			// the level. Any other nonzero value returns the level unchanged.
			if (brandAdjustment == 0)
				return level;

			// Modify resistance level based on brand bonus and current level:
			// At zero change, return the original level.
			// At 25, weak -> normal.
			// At 50, a level below resistant is increased to resistant.
			// At 100, level is increased to Immune.
			// At -25, level is set to Weak.
			if (brandAdjustment == 25 && level == ResistanceLevel.Weak)
				level = ResistanceLevel.Normal;
			else if (brandAdjustment == 50 && level < ResistanceLevel.Resistant)
				level = ResistanceLevel.Resistant;
			else if (brandAdjustment == k_Normal)
				level = ResistanceLevel.Immune;
			else if (brandAdjustment == -25)
				level = ResistanceLevel.Weak;
		}

		// This level includes enchantments, passives and brands. GetBaseResistanceLevel omits all
		// of them.
		return level;
	}
	
	/// <summary>
	/// Gets the value associated with the indicated resistance.
	/// </summary>
	/// <returns>The amount of damage multiplied by the return value, using the full integer method.</returns>
	/// <param name="resistance">The resistance to use.</param>
	public int GetResistanceValue (ResistanceType resistance)
	{
		// The results are percentages of damage: Weak 125 (100 + 25), Normal 100, Resistant 50,
		// Immune 0.
		switch(GetResistanceLevel(resistance))
		{
		case ResistanceLevel.Weak:
			if ((int)resistance <= (int)ResistanceType.Pierce)
                return Resistances.k_WeakPhysical;
			else
                return Resistances.k_WeakPhysical;
		case ResistanceLevel.Normal:
			return Resistances.k_Normal;
		case ResistanceLevel.Resistant:
			if ((int)resistance <= (int)ResistanceType.Pierce)
                return Resistances.k_ResistantPhysical;
			else
                return Resistances.k_ResistantMagical;
		case ResistanceLevel.Immune:
			return Resistances.k_Immune;
		default:
			// An unrecognised level is treated as Immune and takes no damage.
			return Resistances.k_Immune;
		}
	}
#endregion
	
#region XML serialization
	
	public override void LoadFromXmlNode (XmlNode node)
	{
		// Every entry is reset to Normal before parsing, so types missing from the XML load as
		// Normal. This matches SaveToXmlNode, which writes only non-Normal entries.
		m_resistanceLevels.Clear();
		
		// Default all resistances to normal
		for (int i = 0; i <= (int)ResistanceType.Count; i ++)
			m_resistanceLevels.Add(ResistanceLevel.Normal);
		
		// Unknown element names are ignored. Enum.Parse throws on text that is not a
		// ResistanceLevel name.
		foreach (XmlNode childNode in node.ChildNodes)
		{
			switch (childNode.Name)
			{
			case "Slash":
                // Each element name must equal the ResistanceType name, because SaveToXmlNode
                // writes ((ResistanceType)i).ToString() as the element name.
                m_resistanceLevels[(int)ResistanceType.Slash] = (ResistanceLevel)System.Enum.Parse(typeof(ResistanceLevel), childNode.InnerText);
				break;
			case "Impact":
				m_resistanceLevels[(int)ResistanceType.Impact] = (ResistanceLevel)System.Enum.Parse(typeof(ResistanceLevel), childNode.InnerText);
				break;
			case "Pierce":
				m_resistanceLevels[(int)ResistanceType.Pierce] = (ResistanceLevel)System.Enum.Parse(typeof(ResistanceLevel), childNode.InnerText);
				break;
			case "Fire":
				m_resistanceLevels[(int)ResistanceType.Fire] = (ResistanceLevel)System.Enum.Parse(typeof(ResistanceLevel), childNode.InnerText);
				break;
			case "Ice":
				m_resistanceLevels[(int)ResistanceType.Ice] = (ResistanceLevel)System.Enum.Parse(typeof(ResistanceLevel), childNode.InnerText);
				break;
			case "Electricity":
				m_resistanceLevels[(int)ResistanceType.Electricity] = (ResistanceLevel)System.Enum.Parse(typeof(ResistanceLevel), childNode.InnerText);
				break;
			case "Body":
				m_resistanceLevels[(int)ResistanceType.Body] = (ResistanceLevel)System.Enum.Parse(typeof(ResistanceLevel), childNode.InnerText);
				break;
			case "Mind":
				m_resistanceLevels[(int)ResistanceType.Mind] = (ResistanceLevel)System.Enum.Parse(typeof(ResistanceLevel), childNode.InnerText);
				break;
			case "Light":
				m_resistanceLevels[(int)ResistanceType.Light] = (ResistanceLevel)System.Enum.Parse(typeof(ResistanceLevel), childNode.InnerText);
				break;
			case "Dark":
				m_resistanceLevels[(int)ResistanceType.Dark] = (ResistanceLevel)System.Enum.Parse(typeof(ResistanceLevel), childNode.InnerText);
				break;
			case "Matter":
				m_resistanceLevels[(int)ResistanceType.Matter] = (ResistanceLevel)System.Enum.Parse(typeof(ResistanceLevel), childNode.InnerText);
				break;
			case "Data":
				m_resistanceLevels[(int)ResistanceType.Data] = (ResistanceLevel)System.Enum.Parse(typeof(ResistanceLevel), childNode.InnerText);
				break;
			}
		}
		
		// This recomputes the derived modifier and weight from the loaded levels.
		ComputeHealthModifier();
	}
	
	public override XmlNode SaveToXmlNode (XmlDocument document)
	{
		XmlNode node = document.CreateElement("Resistances");
		
		// The loop starts at 1 to skip slot 0, which is held at Normal.
		for (int i = 1; i < (int)ResistanceType.Count; i ++)
		{
			if (m_resistanceLevels[i] != ResistanceLevel.Normal)
				XmlUtility.AddInnerTextNode(node, ((ResistanceType)i).ToString(), m_resistanceLevels[i].ToString());
		}
		
		return node;
	}
#endregion

	/// <summary>
	/// Sets the ResistanceLevel at which this component's entity has for the indicated ResistanceType.
	/// </summary>
	/// <param name="resistance">The enum ResistanceType to be modified.</param>
	/// <param name="level">The new ResistanceLevel value.</param>
	public void SetResistanceLevel (ResistanceType resistance, ResistanceLevel level)
	{
		// This recomputes right away, so healthModifier and resistanceWeight never go stale after
		// a change.
		m_resistanceLevels[(int)resistance] = level;
		ComputeHealthModifier();
	}
	
	/// <summary>
	/// Writes a comparison between this entity's resistance levels and a character's new resistance levels,
	/// color-coding the resistance lists as positive and negative changes.
	/// </summary>
	/// <param name="soulArmorPreview">The character being previewed, or null.</param>
	/// <param name="textArea">The text area on which to write the resistances.</param>
	public void WriteResistanceData(Character soulArmorPreview, TextArea textArea)
	{
		// Each entry is written as one chunk. After the first entry the chunk starts with a space,
		// so wrapped lines with a 7-space indent align under the 8-character labels.
		string resistances = string.Empty;
		
		// "Immune: "
		textArea.SetTextColor(TextArea.k_defaultTextColor);
		textArea.Write("Immune: ");
		
		// The loop runs from 1, so slot 0 never appears in any list.
		for (int i = 1; i < (int)ResistanceType.Count; i++)
		{
			// If the previewed character is immune and this entity is not, write in green with a +
			if (soulArmorPreview != null
				&& soulArmorPreview.resistances.GetBaseResistanceLevel((ResistanceType)i) == ResistanceLevel.Immune && m_resistanceLevels[i] != ResistanceLevel.Immune)
			{
				textArea.SetTextColor(new Color32(0, 255, 0, 255));
				resistances = resistances + "+" + ((ResistanceType)i).ToString();
				// The chunk goes on a new line when the cursor is at column 0 or the line lacks
				// room. This keeps a chunk from being split across lines.
				if (textArea.cursorPosition.x == 0 || !textArea.WriteIfRoomOnThisLine(resistances))
				{
					textArea.NewLine(true);
					textArea.Write("       ");
					textArea.Write(resistances);
				}
				// After a preview entry is written, the current entry still goes through the
				// effective-level check below, so a type can be listed twice.
				resistances = " ";
			}
			// Otherwise, skip types the previewed character is not immune to.
			else if (soulArmorPreview != null && soulArmorPreview.resistances.GetBaseResistanceLevel((ResistanceType)i) != ResistanceLevel.Immune)
			{
				continue;
			}

			if (GetResistanceLevel((ResistanceType)i) == ResistanceLevel.Immune)
			{
				if (m_resistanceLevels[i] != ResistanceLevel.Immune)
				{
					textArea.SetTextColor(new Color32(0, 255, 0, 255));
					resistances = resistances + ((ResistanceType)i).ToString() + '\u001E';
				}
				else
				{
					textArea.SetTextColor(k_resistanceTypeColors[i]);
					resistances += ((ResistanceType)i).ToString();
				}
				if (textArea.cursorPosition.x == 0 || !textArea.WriteIfRoomOnThisLine(resistances))
				{
					textArea.NewLine(true);
					textArea.Write("       ");
					textArea.Write(resistances);
				}
				resistances = " ";
			}
		}

		textArea.NewLine(true);
		resistances = string.Empty;
		
		// "Resist: "
		textArea.SetTextColor(TextArea.k_defaultTextColor);
		textArea.Write("Resist: ");
		
		for (int i = 1; i < (int)ResistanceType.Count; i++)
		{			
			// If the previewed character is resistant and this entity is below that, write in green with a +
			if (soulArmorPreview != null
				&& soulArmorPreview.resistances.GetBaseResistanceLevel((ResistanceType)i) == ResistanceLevel.Resistant && m_resistanceLevels[i] < ResistanceLevel.Resistant)
			{
				textArea.SetTextColor(new Color32(0, 255, 0, 255));
				resistances = resistances + "+" + ((ResistanceType)i).ToString();
				if (textArea.cursorPosition.x == 0 || !textArea.WriteIfRoomOnThisLine(resistances))
				{
					textArea.NewLine(true);
					textArea.Write("       ");
					textArea.Write(resistances);
				}
				resistances = " ";
			}
			// Otherwise, if the previewed character is resistant and this entity is above that, write in red with a -
			else if (soulArmorPreview != null
				&& soulArmorPreview.resistances.GetBaseResistanceLevel((ResistanceType)i) == ResistanceLevel.Resistant && m_resistanceLevels[i] > ResistanceLevel.Resistant)
			{
				textArea.SetTextColor(new Color32(255, 0, 0, 255));
				resistances = resistances + "-" + ((ResistanceType)i).ToString();
				if (textArea.cursorPosition.x == 0 || !textArea.WriteIfRoomOnThisLine(resistances))
				{
					textArea.NewLine(true);
					textArea.Write("       ");
					textArea.Write(resistances);
				}
				resistances = " ";
			}
			// Otherwise, skip types the previewed character does not resist.
			else if (soulArmorPreview != null && soulArmorPreview.resistances.GetBaseResistanceLevel((ResistanceType)i) != ResistanceLevel.Resistant)
			{
				continue;
			}

			if (GetResistanceLevel((ResistanceType)i) == ResistanceLevel.Resistant)
			{
				if (m_resistanceLevels[i] < ResistanceLevel.Resistant)
				{
					textArea.SetTextColor(new Color32(0, 255, 0, 255));
					resistances = resistances + ((ResistanceType)i).ToString() + '\u001E';
				}
				else if (m_resistanceLevels[i] > ResistanceLevel.Resistant)
				{
					textArea.SetTextColor(new Color32(255, 0, 0, 255));
					resistances = resistances + ((ResistanceType)i).ToString() + '\u001F';
				}
				else
				{
					textArea.SetTextColor(k_resistanceTypeColors[i]);
					resistances += ((ResistanceType)i).ToString();
				}
				if (textArea.cursorPosition.x == 0 || !textArea.WriteIfRoomOnThisLine(resistances))
				{
					textArea.NewLine(true);
					textArea.Write("       ");
					textArea.Write(resistances);
				}
				resistances = " ";
			}
		}
		
		textArea.NewLine(true);
		resistances = string.Empty;
		
		// "Weak:   "
		textArea.SetTextColor(TextArea.k_defaultTextColor);
		textArea.Write("Weak  : ");
	
		for (int i = 1; i < (int)ResistanceType.Count; i++)
		{
			// If the previewed character is weak and this entity is not, write in red with a -
			if (soulArmorPreview != null
				&& soulArmorPreview.resistances.GetBaseResistanceLevel((ResistanceType)i) == ResistanceLevel.Weak && m_resistanceLevels[i] != ResistanceLevel.Weak)
			{
				textArea.SetTextColor(new Color32(255, 0, 0, 255));
				resistances = resistances + "-" + ((ResistanceType)i).ToString();
				if (textArea.cursorPosition.x == 0 || !textArea.WriteIfRoomOnThisLine(resistances))
				{
					textArea.NewLine(true);
					textArea.Write("       ");
					textArea.Write(resistances);
				}
				resistances = " ";
			}
			// Otherwise, skip types the previewed character is not weak to.
			else if (soulArmorPreview != null && soulArmorPreview.resistances.GetBaseResistanceLevel((ResistanceType)i) != ResistanceLevel.Weak)
			{
				continue;
			}

			if (GetResistanceLevel((ResistanceType)i) == ResistanceLevel.Weak)
			{
				if (m_resistanceLevels[i] != ResistanceLevel.Weak)
				{
					textArea.SetTextColor(new Color32(255, 0, 0, 255));
					resistances = resistances + ((ResistanceType)i).ToString() + '\u001F';
				}
				else
				{
					textArea.SetTextColor(k_resistanceTypeColors[i]);
					resistances += ((ResistanceType)i).ToString();
				}
				if (textArea.cursorPosition.x == 0 || !textArea.WriteIfRoomOnThisLine(resistances))
				{
					textArea.NewLine(true);
					textArea.Write("       ");
					textArea.Write(resistances);
				}
				resistances = " ";
			}
		}
	}
	/// <summary>
	/// Writes a comparison between this entity's resistance levels and a character's new resistance levels,
	/// color-coding the resistance lists as positive and negative changes.
	/// </summary>
	public void WriteResistanceData(TextArea textArea, CharacterModifier previewModifier = null)
	{
		string resistances = string.Empty;
		
		// "Immune: "
		textArea.SetTextColor(TextArea.k_defaultTextColor);
		textArea.Write("Immune: ");
		
		for (int i = 1; i < (int)ResistanceType.Count; i++)
		{
			//If this modifier gives an immunity, and that's not already the case, write in green with a +
			if (previewModifier != null && previewModifier.GrantsImmunityTo((ResistanceType)i) && m_resistanceLevels[i] != ResistanceLevel.Immune)
			{
				textArea.SetTextColor(new Color32(0, 255, 0, 255));
				resistances = resistances + "+" + ((ResistanceType)i).ToString();
				if (textArea.cursorPosition.x == 0 || !textArea.WriteIfRoomOnThisLine(resistances))
				{
					textArea.NewLine(true);
					textArea.Write("       ");
					textArea.Write(resistances);
				}
				resistances = " ";
			}

			if (GetResistanceLevel((ResistanceType)i) == ResistanceLevel.Immune)
			{
				if (m_resistanceLevels[i] != ResistanceLevel.Immune)
				{
					textArea.SetTextColor(new Color32(0, 255, 0, 255));
					resistances = resistances + ((ResistanceType)i).ToString() + '\u001E';
				}
				else
				{
					textArea.SetTextColor(k_resistanceTypeColors[i]);
					resistances += ((ResistanceType)i).ToString();
				}
				if (textArea.cursorPosition.x == 0 || !textArea.WriteIfRoomOnThisLine(resistances))
				{
					textArea.NewLine(true);
					textArea.Write("       ");
					textArea.Write(resistances);
				}
				resistances = " ";
			}
		}
		
		textArea.NewLine(true);
		resistances = string.Empty;
		
		// "Resist: "
		textArea.SetTextColor(TextArea.k_defaultTextColor);
		textArea.Write("Resist: ");
		
		for (int i = 1; i < (int)ResistanceType.Count; i++)
		{			
			//If this modifier gives a resistance, and that's not already the case, write in green with a +
			if (previewModifier != null && previewModifier.GrantsResistanceTo((ResistanceType)i) && m_resistanceLevels[i] < ResistanceLevel.Resistant)
			{
				textArea.SetTextColor(new Color32(0, 255, 0, 255));
				resistances = resistances + "+" + ((ResistanceType)i).ToString();
				if (textArea.cursorPosition.x == 0 || !textArea.WriteIfRoomOnThisLine(resistances))
				{
					textArea.NewLine(true);
					textArea.Write("       ");
					textArea.Write(resistances);
				}
				resistances = " ";
			}
			//Otherwise, if this modifier gives an immunity, skip it.
			else if (previewModifier != null && previewModifier.GrantsImmunityTo((ResistanceType)i))
			{
				continue;
			}

			if (GetResistanceLevel((ResistanceType)i) == ResistanceLevel.Resistant)
			{
				if (m_resistanceLevels[i] < ResistanceLevel.Resistant)
				{
					textArea.SetTextColor(new Color32(0, 255, 0, 255));
					resistances = resistances + ((ResistanceType)i).ToString() + '\u001E';
				}
				else if (m_resistanceLevels[i] > ResistanceLevel.Resistant)
				{
					textArea.SetTextColor(new Color32(255, 0, 0, 255));
					resistances = resistances + ((ResistanceType)i).ToString() + '\u001F';
				}
				else
				{
					textArea.SetTextColor(k_resistanceTypeColors[i]);
					resistances += ((ResistanceType)i).ToString();
				}
				if (textArea.cursorPosition.x == 0 || !textArea.WriteIfRoomOnThisLine(resistances))
				{
					textArea.NewLine(true);
					textArea.Write("       ");
					textArea.Write(resistances);
				}
				resistances = " ";
			}
		}
		
		textArea.NewLine(true);
		resistances = string.Empty;
		
		// "Weak:   "
		textArea.SetTextColor(TextArea.k_defaultTextColor);
		textArea.Write("Weak  : ");
	
		for (int i = 1; i < (int)ResistanceType.Count; i++)
		{
			//If this modifier grants an immunity or a resistance, don't do anything, as immunities and resistances
			//take precedence over weaknesses.
			if (previewModifier != null && (previewModifier.GrantsResistanceTo((ResistanceType)i) || previewModifier.GrantsImmunityTo((ResistanceType)i)))
			{
				continue;
			}

			if (GetResistanceLevel((ResistanceType)i) == ResistanceLevel.Weak)
			{
				// Weak is the lowest level, so "> Weak" means a stored base above Weak that
				// effects have lowered.
				if (m_resistanceLevels[i] > ResistanceLevel.Weak)
				{
					textArea.SetTextColor(new Color32(255, 0, 0, 255));
					resistances = resistances + ((ResistanceType)i).ToString() + '\u001F';
				}
				else
				{
					textArea.SetTextColor(k_resistanceTypeColors[i]);
					resistances += ((ResistanceType)i).ToString();
				}
				if (textArea.cursorPosition.x == 0 || !textArea.WriteIfRoomOnThisLine(resistances))
				{
					textArea.NewLine(true);
					textArea.Write("       ");
					textArea.Write(resistances);
				}
				resistances = " ";
			}
		}
	}
}
