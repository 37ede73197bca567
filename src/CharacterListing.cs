/*
 * Draws one row of a fixed-width text grid for a single Character, choosing which columns appear
 * from a set of show flags that come from serialized fields or ReconfigureDisplay. UpdateDisplay
 * walks the columns in a fixed order. Each Add method writes its text at a starting cell and
 * returns where the next column starts, so the columns chain one after another. GenerateHeader
 * adds the same columns in the same order and at the same widths, so the header lines up with the
 * rows. Assign stores the character and clears the row but does not redraw it; the row is drawn
 * again only when UpdateDisplay runs, which Enable, Disable and ReconfigureDisplay each call. The
 * modifier and brand sub-listings are created only when their columns are first drawn, and from
 * then on they share this row's mouse handling.
 */
using UnityEngine;
using System.Collections.Generic;

[AddComponentMenu("UI/Character Listing")]
public class CharacterListing : Listing
{
	[SerializeField]
	protected int                   m_prefixSize            = 0;
	[SerializeField]
	protected string                m_prefixHeading         = string.Empty;
	[SerializeField]
	protected bool                  m_showLevel             = true;
	[SerializeField]
	protected bool                  m_showCharacterIcon     = true;
	[SerializeField]
	protected bool                  m_showShortName         = true;
	[SerializeField]
	protected bool                  m_showName              = true;
	[SerializeField]
	protected bool                  m_showExtendedName      = false;
	[SerializeField]
	protected bool                  m_showHealthReadout     = false;
	[SerializeField]
	protected bool                  m_showStaminaReadout    = false;
	[SerializeField]
	protected bool                  m_showStatusReadout     = false;
	[SerializeField]
	protected StatusDisplay         m_statusDisplay         = null;
	[SerializeField]
	protected int                   m_statusDisplaySize     = 8;
	[SerializeField]
	protected bool                  m_showXpPercentage      = false;
	[SerializeField]
	protected bool                  m_showSummonAvailability = false;
	[SerializeField]
	protected bool                  m_showCopyAbilityCost   = false;
	[SerializeField]
	protected bool                  m_showEmptyAbilitySlots = false;
	[SerializeField]
	protected bool                  m_showPassedModifier    = false;
	[SerializeField]
	protected bool                  m_showModifyCost        = false;
	[SerializeField]
	protected bool                  m_showConsumeBonuses    = false;
	[SerializeField]
	protected bool                  m_showRecycleBonuses    = false;
	[SerializeField]
	protected bool                  m_showRevelationCost    = false;
	[SerializeField]
	protected bool                  m_showTransposeCost     = false;
	[SerializeField]
	protected bool                  m_showSoulArmorCost     = false;
	[SerializeField]
	protected bool                  m_showApplyBrandCost    = false;
	[SerializeField]
	protected bool                  m_showCurrentBrand      = false;

	/// <summary>
	/// Already cut to at most m_prefixSize characters by Assign or ReconfigureDisplay.
	/// </summary>
	protected string                m_prefix                = string.Empty;

	/// <summary>
	/// Stays null until AddCurrentBrand first draws the brand column. Assign only forwards the
	/// brand to it once it exists.
	/// </summary>
	protected BrandListing          m_brandListing;
	/// <summary>
	/// Stays null until AddPassedModifier first draws the modifier column; Assign forwards only
	/// once it exists.
	/// </summary>
	protected ModifierListing       m_modifierListing;
	/// <summary>
	/// Null means an empty row: the Add methods skip it or draw dash placeholders.
	/// </summary>
	protected Character             m_character             = null;
	protected Icon                  m_characterIcon         = null;
	protected Tooltip               m_tooltip               = null;
	/// <summary>
	/// Brand whose apply cost AddApplyBrandCost shows. Assign does not reset it.
	/// </summary>
	protected Brand					m_consideredBrand		= null;

	public CharacterListing() : base()
	{
	}

	public Character character
	{
		get { return m_character; }
	}

	/// <summary>
	/// Picks the first Icon in hierarchy order, which can be on this object itself. The component
	/// therefore needs at least one Icon, or the index throws. The tooltip is looked up once across
	/// the whole scene.
	/// </summary>
	protected override void _Awake()
	{
		Icon[] icons = GetComponentsInChildren<Icon>();
		m_characterIcon = icons[0];
		m_tooltip = FindObjectOfType(typeof(Tooltip)) as Tooltip;
	}

	public void AssignBrand(Brand brand)
	{
		m_consideredBrand = brand;
	}

	public void Assign(Character character, string prefix = "")
	{
		// Skips work only when the same non-null character and the same prefix come in again; a
		// null character always goes through, so the row is cleared again.
		if (m_character == character  &&  character != null  &&  m_prefix == prefix)
			return;
		m_character = character;
		// The old text is wiped here, but nothing is drawn until UpdateDisplay runs.
		m_textArea.Clear();
		// When the prefix is longer than m_prefixSize, this keeps its first m_prefixSize
		// characters. For example, "abcdef" with size 4 stores "abcd". AddPrefix later writes at
		// most m_prefixSize characters of whatever is stored.
		if (prefix.Length > m_prefixSize)
			m_prefix = prefix.Substring(0, m_prefixSize);
		else
			m_prefix = prefix;
		// An empty row hides its icon and status display and is switched to disabled. Disable
		// redraws only if the row was enabled, which fills it with placeholders.
		if (character == null)
		{
			m_characterIcon.Clear();
			m_characterIcon.Hide();
			if (m_statusDisplay != null)
				m_statusDisplay.Hide();
			this.Disable();
		}
		// Sub-listings are kept in step with the new character even when it is null, so they never
		// show the previous character's data.
		if (m_modifierListing != null)
		{
			if (m_character != null)
				m_modifierListing.Assign(m_character.passedModifier);
			else
				m_modifierListing.Assign(null);
		}
		if (m_brandListing != null)
		{
			if (m_character != null && m_character.brandable != null)
			{
				m_brandListing.Assign(m_character.brandable.brand);
				m_brandListing.AssignCharacter(m_character);
			}
			else
				m_brandListing.Assign(null);
		}
		// The status display is reassigned whatever the character, and its limit is reapplied each
		// time.
		if (m_statusDisplay != null)
		{
			m_statusDisplay.Assign(m_character);
			m_statusDisplay.SetDisplayLimit(m_statusDisplaySize);
		}
		ResizeMouseReceiver();
	}

	/// <summary>
	/// Takes 4 cells: three blanks are written to hold space for the sprite, and one cell is left
	/// as a gap. A null character only advances the cursor; the icon itself was hidden by Assign.
	/// </summary>
	protected int AddCharacterIcon(int startX, Character character)
	{
		if (character == null)
			return startX + 4;
		if (m_enabled)
			m_textArea.SetTextColor(TextArea.k_defaultTextColor);
		else
			m_textArea.SetTextColor(TextArea.k_disabledTextColor);
		m_textArea.MoveCursor(new IVector2(startX, 0));
		m_textArea.Write("   ");
		// The icon is centred between cells startX+1 and startX+2. For example, if those cells are
		// at x 3.0 and 3.5, the icon goes to 3.25, and it is raised 0.25 above the row.
		Vector3 icon_position = m_textArea.GetPositionOf(new IVector2(startX + 1, 0));
		icon_position.x += m_textArea.GetPositionOf(new IVector2(startX + 2, 0)).x;
		icon_position.x /= 2.0f;
		icon_position.y += 0.25f;
		m_characterIcon.gameObject.transform.position = icon_position;
		m_characterIcon.CopyAppearance(character.gameObject, false, true);

		m_characterIcon.Show();
		return startX + 4;
	}

	/// <summary>
	/// Always 10 cells wide. This method sets no text colour itself before WriteHealthTotal writes
	/// into the text area.
	/// </summary>
	protected int AddHealthReadout(int startX, Character character)
	{
		if (character == null)
			return startX + 10;
		
		Damageable damageable = character.damageable;
		m_textArea.MoveCursor(new IVector2(startX, 0));
		damageable.WriteHealthTotal(m_textArea);

		return startX + 10;
	}

	/// <summary>
	/// Stamina is written right-aligned in 3 cells inside a 4-cell column. A null ability set
	/// leaves the cells blank but still advances the cursor.
	/// </summary>
	protected int AddStaminaReadout(int startX, Character character)
	{
		if (character == null)
			return startX + 4;

		AbilitySet abilitySet = character.abilitySet;
		if (abilitySet != null)
		{
			string stamina_string = abilitySet.stamina.ToString();
			if (m_enabled)
			{
				// We color the text according to the stamina levels.
				if (abilitySet.stamina >= abilitySet.maximumStaminaCost * 2)
					m_textArea.SetTextColor(TextArea.k_defaultTextColor);
				else if (abilitySet.stamina >= abilitySet.maximumStaminaCost)
					m_textArea.SetTextColor(new Color32(255, 224, 0, 255));
				else
					m_textArea.SetTextColor(ColorUtility.AlternateColors(new Color32(224, 0, 0, 255), TextArea.k_defaultTextColor, 0.25f));
			}
			else
				m_textArea.SetTextColor(TextArea.k_disabledTextColor);
			m_textArea.MoveCursor(new IVector2(startX, 0));
			m_textArea.Write(stamina_string.PadLeft(3));
		}
		return startX + 4;
	}

	/// <summary>
	/// Width is m_statusDisplaySize*3+1 whether or not a display exists, so the columns after it
	/// stay aligned. The character is not checked here because the display already received it in
	/// Assign.
	/// </summary>
	protected int AddStatusReadout(int startX, Character character)
	{
		if (m_statusDisplay == null)
			return startX + m_statusDisplaySize * 3 + 1;
		// The display is anchored at the second cell and then nudged by fixed x, y and z offsets.
		m_statusDisplay.gameObject.transform.position = m_textArea.GetPositionOf(new IVector2(startX + 1, 0));
		m_statusDisplay.gameObject.transform.position = new Vector3(m_statusDisplay.gameObject.transform.position.x + 0.1f, m_statusDisplay.gameObject.transform.position.y + 0.2f, m_statusDisplay.gameObject.transform.position.z - 0.1f);
		m_statusDisplay.UpdateDisplay();
		// Clicks on status icons go to this row's click handler, and hovering over them passes the
		// mouse-over on to the select request.
		m_statusDisplay.SetMouseDelegates(OnMouseClick, OnStatusDisplayMouseOver);
		return startX + m_statusDisplaySize * 3 + 1;
	}

	/// <summary>
	/// The level is right-aligned in 2 cells plus a space. A level of 100 or more writes a fourth
	/// character into the cell where the next column begins.
	/// </summary>
	protected int AddLevel(int startX, Character character)
	{
		if (character == null)
			return startX + 3;

		Attributes attributes = character.attributes;
		if (attributes != null)
		{
			string level_string = attributes.displayLevel.ToString();
			if (m_enabled)
				m_textArea.SetTextColor(TextArea.k_defaultTextColor);
			else
				m_textArea.SetTextColor(TextArea.k_disabledTextColor);
			m_textArea.MoveCursor(new IVector2(startX, 0));
			m_textArea.Write(level_string.PadLeft(2) + ' ');
		}
		return startX + 3;
	}

	/// <summary>
	/// The name is fitted to exactly 8 characters, cut or padded, plus a space, for 9 cells. For
	/// example, a 9-letter name loses its last letter. A missing character shows dashes in the
	/// disabled colour.
	/// </summary>
	protected int AddShortName(int startX, Character character)
	{
		if (m_enabled && character != null)
			m_textArea.SetTextColor(TextArea.k_defaultTextColor);
		else
			m_textArea.SetTextColor(TextArea.k_disabledTextColor);

		string name = string.Empty;
		if (character != null)
			name = GrammarUtility.Capitalize(character.messageName);
		else
			name = " - - - - ";
		if (name.Length > 8)
			name = name.Substring(0, 8);
		else
			name = name.PadRight(8);
		m_textArea.MoveCursor(new IVector2(startX, 0));
		m_textArea.Write(name + ' ');
		return startX + 9;
	}

	/// <summary>
	/// Same rule as AddShortName, but the name is fitted to 12 characters, making 13 cells.
	/// </summary>
	protected int AddName(int startX, Character character)
	{
		if (m_enabled && character != null)
			m_textArea.SetTextColor(TextArea.k_defaultTextColor);
		else
			m_textArea.SetTextColor(TextArea.k_disabledTextColor);

		string name = string.Empty;
		if (character != null)
			name = GrammarUtility.Capitalize(character.messageName);
		else
			name = " - - - - - -";
		if (name.Length > 12)
			name = name.Substring(0, 12);
		else
			name = name.PadRight(12);
		m_textArea.MoveCursor(new IVector2(startX, 0));
		m_textArea.Write(name + ' ');
		return startX + 13;
	}

	/// <summary>
	/// Uses fullName without capitalizing it, fitted to 22 characters plus a space, making 23
	/// cells.
	/// </summary>
	protected int AddExtendedName(int startX, Character character)
	{
		if (m_enabled && character != null)
			m_textArea.SetTextColor(TextArea.k_defaultTextColor);
		else
			m_textArea.SetTextColor(TextArea.k_disabledTextColor);

		string name = string.Empty;
		if (character != null)
			name = character.fullName;
		else
			name = " - - - - - - - - - - -";
		if (name.Length > 22)
			name = name.Substring(0, 22);
		else
			name = name.PadRight(22);
		m_textArea.MoveCursor(new IVector2(startX, 0));
		m_textArea.Write(name + ' ');
		return startX + 23;
	}

	/// <summary>
	/// Width is m_prefixSize+1. For example, with size 3 the prefix "7" is written as "7" followed
	/// by three spaces.
	/// </summary>
	protected int AddPrefix(int startX, string prefix = "")
	{
		if (m_enabled)
			m_textArea.SetTextColor(TextArea.k_defaultTextColor);
		else
			m_textArea.SetTextColor(TextArea.k_disabledTextColor);

		m_textArea.MoveCursor(new IVector2(startX, 0));
		if (prefix.Length > m_prefixSize)
			m_textArea.Write(prefix.Substring(0, m_prefixSize) + ' ');
		else
			m_textArea.Write(prefix.PadRight(m_prefixSize) + ' ');
		return startX + 1 + m_prefixSize;
	}

	/// <summary>
	/// Blank when the leader of the character's AI controller is not a Summoner. Being among the
	/// summoner's actives is checked before critical danger, so a summoned character in danger
	/// still reads "Summoned". Every text written is exactly 11 characters, so it fully covers the
	/// previous one.
	/// </summary>
	protected int AddSummonAvailability(int startX, Character character)
	{
		if (character == null)
			return startX + 11;
		Summoner summoner = AiController.GetLeaderOf(character.aiController) as Summoner;
		if (m_enabled)
			m_textArea.SetTextColor(TextArea.k_defaultTextColor);
		else
			m_textArea.SetTextColor(TextArea.k_disabledTextColor);
		m_textArea.MoveCursor(new IVector2(startX, 0));
		if (summoner != null)
		{
			if (summoner.actives.Contains(character))
				m_textArea.Write("Summoned   ");
			else if (character.InCriticalDanger())
				m_textArea.Write("Near Death ");
			else
				m_textArea.Write("Available  ");
		}
		else
			m_textArea.Write("           ");
		return startX + 11;
	}

	/// <summary>
	/// Level progress is right-aligned in 3 cells plus a space; for example, 7 is written as two
	/// spaces, 7 and a space.
	/// </summary>
	protected int AddXpPercentage(int startX, Character character)
	{
		if (character == null)
			return startX + 4;
		Attributes attributes = character.attributes;
		if (attributes != null)
		{
			string unmodified_stamina_reserve_string = attributes.levelProgress.ToString();
			if (m_enabled)
				m_textArea.SetTextColor(TextArea.k_defaultTextColor);
			else
				m_textArea.SetTextColor(TextArea.k_disabledTextColor);
			m_textArea.MoveCursor(new IVector2(startX, 0));
			m_textArea.Write(unmodified_stamina_reserve_string.PadLeft(3) + ' ');
		}
		return startX + 4;
	}

	/// <summary>
	/// A positive cost turns green if the player has CopySaver, or if this character is the Player
	/// and the player has Translator. A cost of 0 uses the disabled colour. The column is 15 cells
	/// wide.
	/// </summary>
	protected int AddCopyAbilityCost(int startX, Character character)
	{
		if (character == null)
			return startX + 15;
		int amount = 0;
		if (character.abilitySet != null)
			amount = character.abilitySet.copyAbilityCost;
		if (m_enabled)
		{
			if (amount > 0)
			{
				if (Demon.player.HasUpgradeFlag(UpgradeFlag.CopySaver) || (character is Player  &&  Demon.player.HasUpgradeFlag(UpgradeFlag.Translator)))
					m_textArea.SetTextColor(new Color32(0, 255, 0, 255));
                else
					m_textArea.SetTextColor(TextArea.k_defaultTextColor);
			}
            else
				m_textArea.SetTextColor(TextArea.k_disabledTextColor);
		}
		else
			m_textArea.SetTextColor(TextArea.k_disabledTextColor);
		m_textArea.MoveCursor(new IVector2(startX, 0));
		m_textArea.Write(amount.ToString() + " C");
		return startX + 15;
	}

	/// <summary>
	/// A positive cost uses the default colour and zero uses the disabled colour; the column is 17
	/// cells wide.
	/// </summary>
	protected int AddRevelationCost(int startX, Character character)
	{
		if (character == null)
			return startX + 17;
		int amount = 0;
		if (character.abilitySet != null)
			amount = character.abilitySet.revelationCost;
		if (m_enabled)
		{
			if (amount > 0)
				m_textArea.SetTextColor(TextArea.k_defaultTextColor);

			else
				m_textArea.SetTextColor(TextArea.k_disabledTextColor);
		}
		else
			m_textArea.SetTextColor(TextArea.k_disabledTextColor);
		m_textArea.MoveCursor(new IVector2(startX, 0));
		m_textArea.Write(amount.ToString() + " C");
		return startX + 17;
	}

	/// <summary>
	/// The cost comes from the character's brandable for m_consideredBrand, so AssignBrand should
	/// be called before drawing. A character without a brandable shows 0.
	/// </summary>
	protected int AddApplyBrandCost(int startX, Character character)
	{
		if (character == null)
			return startX + 17;
		int amount = 0;
		if (character.brandable != null)
			amount = character.brandable.GetApplyBrandCost(m_consideredBrand);
		if (m_enabled)
		{
			if (amount > 0)
				m_textArea.SetTextColor(TextArea.k_defaultTextColor);

			else
				m_textArea.SetTextColor(TextArea.k_disabledTextColor);
		}
		else
			m_textArea.SetTextColor(TextArea.k_disabledTextColor);
		m_textArea.MoveCursor(new IVector2(startX, 0));
		m_textArea.Write(amount.ToString() + " C");
		return startX + 17;
	}

	/// <summary>
	/// Free slots are abilitySlots minus abilityCount and are shown over abilitySlots-1. For
	/// example, 5 slots and 2 abilities show "3 / 4". Zero or fewer free slots are drawn in red
	/// while the row is enabled.
	/// </summary>
	protected int AddEmptyAbilitySlots(int startX, Character character)
	{
		if (character == null)
			return startX + 13;
		int amount = 0;
		if (character.abilitySet != null)
			amount = character.abilitySet.abilitySlots - character.abilitySet.abilityCount;
		if (m_enabled)
		{
			if (amount > 0)
				m_textArea.SetTextColor(TextArea.k_defaultTextColor);
			else
				m_textArea.SetTextColor(new Color32(255, 0, 0, 255));
		}
		else
			m_textArea.SetTextColor(TextArea.k_disabledTextColor);
		m_textArea.MoveCursor(new IVector2(startX, 0));
		if (character.abilitySet != null)
		{
			string current_name = "" + amount.ToString() + " / " + (character.abilitySet.abilitySlots - 1);
			m_textArea.Write(current_name.ToString().PadRight(12));
		}
		else
			m_textArea.Write(("0 / 0").PadRight(12));
		return startX + 13;
	}

	/// <summary>
	/// On first use, asks ListingManager for one modifier listing, parents it to this row and
	/// places it at this column's cell, slightly offset in z. Its position is set only at creation.
	/// Its clicks and hovers are routed back through this row, and its mouse receiver is grouped
	/// with this row's. Later calls only refresh it. The column is 17 cells wide.
	/// </summary>
	protected int AddPassedModifier(int startX, Character character)
	{
		if (m_modifierListing == null)
		{
			m_modifierListing = ListingManager.RequestModifierListings(1)[0];
			m_modifierListing.gameObject.transform.parent = this.gameObject.transform;
			m_modifierListing.gameObject.transform.position = m_textArea.GetPositionOf(new IVector2(startX, 0));
			m_modifierListing.gameObject.transform.position = new Vector3(m_modifierListing.gameObject.transform.position.x, m_modifierListing.gameObject.transform.position.y, m_modifierListing.gameObject.transform.position.z - 0.1f);
			m_modifierListing.ReconfigureDisplay(0, string.Empty);

			if (m_character != null)
				m_modifierListing.Assign(m_character.passedModifier);
			else
				m_modifierListing.Assign(null);
			m_modifierListing.SetMouseDelegates(OnModifierMouseClick, OnModifierMouseOver);
			m_modifierListing.Enable();
			m_modifierListing.Show();
			MouseReceiver.GroupTogether(m_mouseReceiver, m_modifierListing.mouseReceiver);
		}
		m_modifierListing.UpdateDisplay();
		return startX + 17;
	}

	/// <summary>
	/// Works like AddPassedModifier but for the character's current brand, with a 27-cell column.
	/// </summary>
	protected int AddCurrentBrand(int startX)
	{
		if (m_brandListing == null)
		{
			m_brandListing = ListingManager.RequestBrandListings(1)[0];
			m_brandListing.gameObject.transform.parent = this.gameObject.transform;
			m_brandListing.gameObject.transform.position = m_textArea.GetPositionOf(new IVector2(startX, 0));
			m_brandListing.gameObject.transform.position = new Vector3(m_brandListing.gameObject.transform.position.x, m_brandListing.gameObject.transform.position.y, m_brandListing.gameObject.transform.position.z - 0.1f);
			m_brandListing.ReconfigureDisplay(0, string.Empty, true, true, false, false);

			if (m_character != null && m_character.brandable != null)
			{
				m_brandListing.Assign(m_character.brandable.brand);
				m_brandListing.AssignCharacter(m_character);
			}
			else
				m_brandListing.Assign(null);
			m_brandListing.SetMouseDelegates(OnBrandMouseClick, OnBrandMouseOver);
			m_brandListing.Enable();
			m_brandListing.Show();
			MouseReceiver.GroupTogether(m_mouseReceiver, m_brandListing.mouseReceiver);
		}
		m_brandListing.UpdateDisplay();
		return startX + 27;
	}

	/// <summary>
	/// Colour priority: red if the cost is higher than the player's currency, otherwise green with
	/// FusionSaver, otherwise the default colour. For example, a cost of 50 with 30 currency is red
	/// even when FusionSaver is held.
	/// </summary>
	protected int AddModifyCost(int startX, Character character)
	{
		if (character == null)
			return startX + 15;
		int amount = 0;
		if (character.abilitySet != null)
			amount = character.abilitySet.modifyCost;
		if (m_enabled)
		{
			if (amount > 0)
			{
				if (amount > Demon.player.currency)
					m_textArea.SetTextColor(new Color32(255, 0, 0, 255));
				else if (Demon.player.HasUpgradeFlag(UpgradeFlag.FusionSaver))
                    m_textArea.SetTextColor(new Color32(0, 255, 0, 255));
                else
                    m_textArea.SetTextColor(TextArea.k_defaultTextColor);
			}
			else
				m_textArea.SetTextColor(TextArea.k_disabledTextColor);
		}
		else
			m_textArea.SetTextColor(TextArea.k_disabledTextColor);
		m_textArea.MoveCursor(new IVector2(startX, 0));
		m_textArea.Write(amount.ToString() + " C");
		return startX + 15;
	}

	/// <summary>
	/// The Player's own cost is forced to 0, so it always shows in the disabled colour. Other
	/// characters turn red when the cost is higher than the player's currency.
	/// </summary>
	protected int AddSoulArmorCost(int startX, Character character)
	{
		if (character == null)
			return startX + 17;
		int amount = 0;
		if (character.abilitySet != null)
		{
			if (character is Player)
				amount = 0;
			else
				amount = character.abilitySet.soulArmorCost;
		}
		if (m_enabled)
		{
			if (amount > 0)
			{
				if (amount > Demon.player.currency)
					m_textArea.SetTextColor(new Color32(255, 0, 0, 255));
				else
					m_textArea.SetTextColor(TextArea.k_defaultTextColor);
			}
			else
				m_textArea.SetTextColor(TextArea.k_disabledTextColor);
		}
		else
			m_textArea.SetTextColor(TextArea.k_disabledTextColor);
		m_textArea.MoveCursor(new IVector2(startX, 0));
		m_textArea.Write(amount.ToString() + " C");
		return startX + 17;
	}

	/// <summary>
	/// A positive cost uses the default colour and zero uses the disabled colour; the column is 17
	/// cells wide.
	/// </summary>
	protected int AddTransposeCost(int startX, Character character)
	{
		if (character == null)
			return startX + 17;
		int amount = 0;
		if (character.abilitySet != null)
			amount = character.abilitySet.transposeCost;
		if (m_enabled)
		{
			if (amount > 0)
				m_textArea.SetTextColor(TextArea.k_defaultTextColor);
			else
				m_textArea.SetTextColor(TextArea.k_disabledTextColor);
		}
		else
			m_textArea.SetTextColor(TextArea.k_disabledTextColor);
		m_textArea.MoveCursor(new IVector2(startX, 0));
		m_textArea.Write(amount.ToString() + " C");
		return startX + 17;
	}

	/// <summary>
	/// The Player and characters without attributes get an empty 26-cell column. The bonuses appear
	/// only when the player has ConsumeDemon and are joined with commas, for example "12 HP, 5 SP,
	/// 3 MaxHP". Without that upgrade an empty string is written.
	/// </summary>
	protected int AddConsumeBonuses(int startX, Character character)
	{
		if (character == null || character is Player || character.attributes == null)
			return startX + 26;
		List<string> bonuses = new List<string>();
		if (Demon.player.HasUpgradeFlag(UpgradeFlag.ConsumeDemon))
		{
			bonuses.Add(character.attributes.consumeHPRestored + " HP");
			bonuses.Add(character.attributes.consumeSPRestored + " SP");
			bonuses.Add(character.attributes.consumeMaxHPRestored + " MaxHP");
		}
		string bonus_string = string.Empty;
		if (bonuses.Count >= 1)
		{
			bonus_string = bonuses[0];
			bonuses.RemoveAt(0);
		}
		foreach (string bonus in bonuses)
			bonus_string += ", " + bonus;
		m_textArea.MoveCursor(new IVector2(startX, 0));
		if (m_enabled)
			m_textArea.SetTextColor(TextArea.k_defaultTextColor);
		else
			m_textArea.SetTextColor(TextArea.k_disabledTextColor);

		m_textArea.Write(bonus_string);
		return startX + 26;
	}

	/// <summary>
	/// Joins the bonuses in the same way as AddConsumeBonuses, but only the credit bonus exists,
	/// and only with the Recycle upgrade. The text colour here does not depend on m_enabled.
	/// </summary>
	protected int AddRecycleBonuses(int startX, Character character)
	{
		if (character == null || character is Player || character.attributes == null)
			return startX + 26;
		List<string> bonuses = new List<string>();

		if (Demon.player.HasUpgradeFlag(UpgradeFlag.Recycle))
			bonuses.Add(character.attributes.recycleCreditsGained.ToString() + " C");
		string bonus_string = string.Empty;
		if (bonuses.Count >= 1)
		{
			bonus_string = bonuses[0];
			bonuses.RemoveAt(0);
		}
		foreach (string bonus in bonuses)
			bonus_string += ", " + bonus;
		
		m_textArea.SetTextColor(TextArea.k_defaultTextColor);
		m_textArea.MoveCursor(new IVector2(startX, 0));
		m_textArea.Write(bonus_string);
		return startX + 26;
	}

    /// <summary>
    /// Resets only the character, the icon and the text. The prefix, the sub-listings and the
    /// status display keep their state.
    /// </summary>
    public override void Clear()
	{
		m_character = null;
		m_characterIcon.Clear();
		m_textArea.Clear();
	}

    /// <summary>
    /// Does nothing if already disabled; otherwise redraws the row in the disabled colour.
    /// </summary>
    public override void Disable()
	{
		if (!m_enabled)
			return;
		m_enabled = false;
		UpdateDisplay();
	}
    public override void Enable()
	{
		// A row without a character can never be enabled, so empty rows always keep the disabled
		// look.
		if (m_enabled  ||  m_character == null)
			return;
		m_enabled = true;
		UpdateDisplay();
	}

	/// <summary>
	/// Each part has the same width as the value its matching Add method returns, and the parts
	/// come in the same order as in UpdateDisplay.
	/// </summary>
	public override string GenerateHeader()
	{
		string header = string.Empty;
		if (m_prefixSize > 0)
			header += m_prefixHeading.PadRight(m_prefixSize) + ' ';
		if (m_showCharacterIcon)
			header += "    ";
		if (m_showLevel)
			header += "Lv ";
		if (m_showShortName)
			header += "Name     ";
		if (m_showName)
			header += "Name         ";
		if (m_showExtendedName)
			header += "Name                   ";
		if (m_showHealthReadout)
			header += " HP / Max ";
		if (m_showStaminaReadout)
			header += " SP ";
		if (m_showStatusReadout)
		{
			header += "Status    ";
			// The "Status" label plus padding takes 10 cells, and 3 more are added for each slot
			// from 4 up. With 8 slots that gives 10+15=25, matching AddStatusReadout.
			for (int i = 4; i <= m_statusDisplaySize; ++i)
				header += "   ";
		}
		if (m_showXpPercentage)
			header += "Exp ";
		if (m_showSummonAvailability)
			header += "Available? ";
		if (m_showCopyAbilityCost)
			header += "Copy Cost      ";
		if (m_showRevelationCost)
			header += "Revelation Cost  ";
		if (m_showApplyBrandCost)
			header += "Apply Cost       ";
		if (m_showEmptyAbilitySlots)
			header += "Empty Slots  ";
		if (m_showPassedModifier)
			header += "Modifier Given   ";
		if (m_showCurrentBrand)
			header += "Current Brand              ";
		if (m_showModifyCost)
			header += "Fuse Cost      ";
		if (m_showSoulArmorCost)
			header += "Soul Armor Cost  ";
		if (m_showTransposeCost)
			header += "Transpose Cost   ";
		if (m_showConsumeBonuses)
			header += "Consume Bonus            ";
		// This header part appears only with the Recycle upgrade. Because the recycle column is
		// the last one, leaving it out does not shift any other column.
		if (m_showRecycleBonuses  &&  Demon.player.HasUpgradeFlag(UpgradeFlag.Recycle))
			header += "Recycle Bonus            ";
		return header;
	}
	/// <summary>
	/// Besides the icon and text, this turns off mouse input and hides the status display; the
	/// sub-listings are not hidden here.
	/// </summary>
	public override void Hide()
	{
		m_characterIcon.Hide();
		m_textArea.Hide();
		m_mouseReceiver.Disable();
		if (m_statusDisplay != null)
			m_statusDisplay.Hide();
	}

	public void OnAbilityMouseClick(MouseReceiver receiver, Event clickEvent)
	{
		OnMouseClick(receiver, clickEvent);
	}

	/// <summary>
	/// A left click is handled as a click on this row. Any other button is passed to the brand
	/// listing's own click handler. The brand listing's click delegate is cleared for that
	/// forwarded call and restored afterwards, so the call does not come back into this method.
	/// </summary>
	public void OnBrandMouseClick(MouseReceiver receiver, Event clickEvent)
	{
		if (clickEvent.button == 0)
			OnMouseClick(receiver, clickEvent);
		else
		{
			m_brandListing.SetMouseDelegates(null, OnBrandMouseOver);
			m_brandListing.OnMouseClick(receiver, clickEvent);
			m_brandListing.SetMouseDelegates(OnBrandMouseClick, OnBrandMouseOver);
		}
	}

	/// <summary>
	/// Shows the character's brand in the tooltip, or an empty tooltip when there is no brand, then
	/// passes the hover on to the select request as if it were on this row.
	/// </summary>
	public void OnBrandMouseOver(MouseReceiver receiver)
	{
		if (m_character != null && m_character.brandable != null)
			m_tooltip.UpdateWithItem(m_character.brandable.brand, m_character);
		else
			m_tooltip.UpdateWithItem(null, null);
		if (m_selectRequest != null)
			m_selectRequest.ProcessMouseOver(this);
	}

	/// <summary>
	/// Same routing as OnBrandMouseClick, but for the modifier listing.
	/// </summary>
	public void OnModifierMouseClick(MouseReceiver receiver, Event clickEvent)
	{
		if (clickEvent.button == 0)
			OnMouseClick(receiver, clickEvent);
		else
		{
			m_modifierListing.SetMouseDelegates(null, OnModifierMouseOver);
			m_modifierListing.OnMouseClick(receiver, clickEvent);
			m_modifierListing.SetMouseDelegates(OnModifierMouseClick, OnModifierMouseOver);
		}
	}

	public void OnModifierMouseOver(MouseReceiver receiver)
	{
		if (m_character != null)
			m_tooltip.UpdateWithModifier(m_character.passedModifier);
		else
			m_tooltip.UpdateWithModifier(null);
		if (m_selectRequest != null)
			m_selectRequest.ProcessMouseOver(this);
	}

	public void OnStatusDisplayMouseOver(MouseReceiver receiver)
	{
		if (m_selectRequest != null)
			m_selectRequest.ProcessMouseOver(this);
	}

	/// <summary>
	/// Only a right click with a character opens a new character sheet. It is skipped if a sheet is
	/// already open, a more-prompt is active, or another requester holds clicks. The sheet is
	/// created from a prefab in Resources and given this character.
	/// </summary>
	protected override void _OnMouseClick(MouseReceiver receiver, Event clickEvent)
	{
		if (m_character != null && clickEvent.button == 1 && FindObjectOfType(typeof(CharacterSheet)) == null &&  !MessageLog.HasActiveMorePrompt())
		{
			if (InputManager.TopClickRequester() != null)
				return;
			CharacterSheet target = ((GameObject) Instantiate(Resources.Load("Prefabs/UI/Components/InformativeCharacterSheet"))).GetComponent<InformativeCharacterSheet>();
			target.Initialize(m_character);
		}
	}

	protected override void _OnMouseOver(MouseReceiver receiver)
	{
		// Hover tooltips are held back while any character sheet is open.
		if (FindObjectOfType(typeof(CharacterSheet)) == null)
			m_tooltip.UpdateWithCharacter(m_character);
	}

	/// <summary>
	/// Replaces every show flag at once, so any flag left out falls back to its default. The
	/// extended name is on by default and the status slot count is left unchanged. The stored
	/// prefix is then cut, the mouse area resized and the row redrawn.
	/// </summary>
	public void ReconfigureDisplay(int prefixSize, string prefixHeading, bool showLevel, bool showCharacterIcon, bool showShortName = false, bool showName = false, bool showExtendedName = true, bool showHealthReadout = false, bool showStaminaReadout = false, bool showStatusReadout = false, bool showXpPercentage = false, bool showSummonAvailability = false, bool showCopyAbilityCost = false, bool showEmptyAbilitySlots = false, bool showPassedModifier = false, bool showModifyCost = false, bool showConsumeBonuses = false, bool showRecycleBonuses = false, bool showRevelationCost = false, bool showTransposeCost = false, bool showSoulArmorCost = false, bool showApplyBrandCost = false, bool showCurrentBrand = false)
	{
		m_prefixSize            = prefixSize;
		m_prefixHeading         = prefixHeading;
		m_showLevel             = showLevel;
		m_showCharacterIcon     = showCharacterIcon;
		m_showShortName         = showShortName;
		m_showName              = showName;
		m_showExtendedName      = showExtendedName;
		m_showHealthReadout     = showHealthReadout;
		m_showStaminaReadout    = showStaminaReadout;
		m_showStatusReadout     = showStatusReadout;
		m_showXpPercentage      = showXpPercentage;
		m_showSummonAvailability = showSummonAvailability;
		m_showCopyAbilityCost   = showCopyAbilityCost;
		m_showEmptyAbilitySlots = showEmptyAbilitySlots;
		m_showPassedModifier    = showPassedModifier;
		m_showModifyCost        = showModifyCost;
		m_showConsumeBonuses    = showConsumeBonuses;
		m_showRecycleBonuses    = showRecycleBonuses;
		m_showRevelationCost    = showRevelationCost;
		m_showTransposeCost     = showTransposeCost;
		m_showSoulArmorCost     = showSoulArmorCost;
		m_showApplyBrandCost    = showApplyBrandCost;
		m_showCurrentBrand      = showCurrentBrand;
		// A smaller prefix size takes effect on the stored prefix immediately, using the same
		// head-keeping rule as Assign.
		if (m_prefix.Length > m_prefixSize)
			m_prefix = m_prefix.Substring(0, m_prefixSize);
		ResizeMouseReceiver();
		UpdateDisplay();
	}

	/// <summary>
	/// Only sub-listings that already exist receive the request, so the row should have been drawn
	/// before it is registered.
	/// </summary>
	public override void RegisterWithSelectRequest(SelectRequest request)
	{
		m_selectRequest = request;
		if (m_modifierListing != null)
		{
			m_modifierListing.SetParentRequest(m_selectRequest);
		}
		if (m_brandListing != null)
		{
			m_brandListing.SetParentRequest(m_selectRequest);
		}
	}

	/// <summary>
	/// Updates the slot limit without redrawing. UpdateDisplay or GenerateHeader then use the new
	/// width.
	/// </summary>
	public void SetStatusDisplaySize(int newSize)
	{
		m_statusDisplaySize = newSize;
		if (m_statusDisplay != null)
			m_statusDisplay.SetDisplayLimit(newSize);
	}

	public override void Show()
	{
		// The icon is shown only when there is a character, because AddCharacterIcon never
		// positioned it for an empty row.
		if (m_character != null)
			m_characterIcon.Show();
		m_textArea.Show();
		m_mouseReceiver.Enable();
		if (m_showStatusReadout)
			m_statusDisplay.Show();
	}

	public override void UpdateDisplay()
	{
		// The cursor grows column by column. For example, with a prefix of size 2, the icon, the
		// level and the short name, the columns start at 0, 3, 7 and 10, and the row ends at 19.
		int currentCursor = 0;
		if (m_prefixSize > 0)
			currentCursor = AddPrefix(currentCursor, m_prefix);
		if (m_showCharacterIcon)
			currentCursor = AddCharacterIcon(currentCursor, m_character);
		else
			m_characterIcon.Hide();
		if (m_showLevel)
			currentCursor = AddLevel(currentCursor, m_character);
		if (m_showShortName)
			currentCursor = AddShortName(currentCursor, m_character);
		if (m_showName)
			currentCursor = AddName(currentCursor, m_character);
		if (m_showExtendedName)
			currentCursor = AddExtendedName(currentCursor, m_character);
		if (m_showHealthReadout)
			currentCursor = AddHealthReadout(currentCursor, m_character);
		if (m_showStaminaReadout)
			currentCursor = AddStaminaReadout(currentCursor, m_character);
		if (m_showStatusReadout)
			currentCursor = AddStatusReadout(currentCursor, m_character);
		if (m_showXpPercentage)
			currentCursor = AddXpPercentage(currentCursor, m_character);
		if (m_showSummonAvailability)
			currentCursor = AddSummonAvailability(currentCursor, m_character);
		if (m_showCopyAbilityCost)
			currentCursor = AddCopyAbilityCost(currentCursor, m_character);
		if (m_showRevelationCost)
			currentCursor = AddRevelationCost(currentCursor, m_character);
		if (m_showApplyBrandCost)
			currentCursor = AddApplyBrandCost(currentCursor, m_character);
		if (m_showEmptyAbilitySlots)
			currentCursor = AddEmptyAbilitySlots(currentCursor, m_character);
		if (m_showPassedModifier)
			currentCursor = AddPassedModifier(currentCursor, m_character);
		if (m_showCurrentBrand)
			currentCursor = AddCurrentBrand(currentCursor);
		if (m_showModifyCost)
			currentCursor = AddModifyCost(currentCursor, m_character);
		if (m_showSoulArmorCost)
			currentCursor = AddSoulArmorCost(currentCursor, m_character);
		if (m_showTransposeCost)
			currentCursor = AddTransposeCost(currentCursor, m_character);
		if (m_showConsumeBonuses)
			currentCursor = AddConsumeBonuses(currentCursor, m_character);
		if (m_showRecycleBonuses)
			currentCursor = AddRecycleBonuses(currentCursor, m_character);
	}
}
