/*
 * An abstract Unity component that draws one character's details into a text grid and pages
 * through Description, Main, Traits and Upgrades views. Initialize registers for input, chooses
 * the live character or a viewing copy, then InitializeDisplay clears the grid, hides pooled
 * listings through CleanUp and draws the shared header before DisplayPage draws the page body.
 * Ability, brand and upgrade listings are requested from ListingManager on first use, kept for the
 * sheet's lifetime, and only shown or hidden afterwards. Update redraws HP, SP and status effects
 * every frame, then polls input, where Escape or Return report a response and destroy the sheet.
 * OnDestroy removes any viewing copy and unregisters from InputManager.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[AddComponentMenu("UI/Character Sheet")]
public abstract class CharacterSheet : MonoBehaviour, IMainInputReceiver {
	/// <summary>
	/// Receives Accept when Return is pressed or Cancel on Escape, just before the sheet destroys
	/// itself.
	/// </summary>
	public delegate void CharacterSheetResult(CharacterSheetResponse response);
	
	/// <summary>
	/// NextPage cycles Description, Main, Traits, then Upgrades for a Summoner only, then back to
	/// Description. PreviousPage walks the same cycle backwards.
	/// </summary>
	public enum CharacterSheetPage {
		Description,
		
		Main,
		Traits,
		Upgrades,
		
		/// <summary>
		/// Not a real page: DisplayPage(Count) clears and redraws the header but hits the default
		/// case and draws no body.
		/// </summary>
		Count
	}
	
	[SerializeField]
	protected TextArea m_textArea;
	
	[SerializeField]
	protected Icon m_characterIcon;
	
	[SerializeField]
	protected StatusDisplay m_statusDisplay;
	
	[SerializeField]
	protected Icon m_strengthIcon;
	
	[SerializeField]
	protected MouseReceiver m_strengthReceiver;
	
	[SerializeField]
	protected Icon m_magicIcon;
	
	[SerializeField]
	protected MouseReceiver m_magicReceiver;
	
	[SerializeField]
	protected Icon m_vitalityIcon;
	
	[SerializeField]
	protected MouseReceiver m_vitalityReceiver;
	
	[SerializeField]
	protected Icon m_agilityIcon;
	
	[SerializeField]
	protected MouseReceiver m_agilityReceiver;
	
	[SerializeField]
	protected Icon m_cunningIcon;
	
	[SerializeField]
	protected MouseReceiver m_cunningReceiver;
	
	[SerializeField]
	protected MouseReceiver m_backgroundMouseReceiver;
	
	/// <summary>
	/// Created on the first DisplayAbilities call and assigned only then; later calls just Show the
	/// same listings.
	/// </summary>
	protected List<AbilityListing> m_abilityListings;
	
	/// <summary>
	/// Created and assigned once in DisplayBrand; later calls only Show it.
	/// </summary>
	protected BrandListing m_brandListing;
	
	/// <summary>
	/// Sized from the summoner's upgrade count when first created; later calls only Show the
	/// existing listings.
	/// </summary>
	protected List<UpgradeListing> m_upgradeListings;
	
	/// <summary>
	/// Reused, but unlike the ability listings it is reassigned every time DisplayTraits runs.
	/// </summary>
	protected AbilityListing m_basicAttackListing;
	
	protected ModifierListing m_modifierListing;
	
	protected CharacterSheetResult m_characterSheetResultDelegate;
	
	/// <summary>
	/// The constructor starts this at Main. As a result, Initialize's DisplayPage(Main) does not
	/// trigger a second InitializeDisplay.
	/// </summary>
	protected CharacterSheetPage m_currentPage;
	
	/// <summary>
	/// Either the character passed to Initialize or m_temporaryCharacter. Every display and tooltip
	/// method reads from this field.
	/// </summary>
	protected Character m_character;
	
	protected Tooltip m_tooltip;
	
	/// <summary>
	/// Only set when Initialize gets a character whose GameObject is inactive in the hierarchy.
	/// OnDestroy destroys it.
	/// </summary>
	protected Character m_temporaryCharacter;
	
	protected abstract void UpdateInstructions();
	
	protected CharacterSheet() {
		m_currentPage = CharacterSheetPage.Main;
	}
	
	/// <summary>
	/// Hover on each stat receiver shows that stat's tooltip. Clicks on those receivers and on the
	/// background all go to OnMouseClick. The tooltip is looked up once here and used by every
	/// hover handler.
	/// </summary>
	public void Awake() {
		m_strengthReceiver.RegisterOnMouseOver(OnStrengthReceiverMouseOver);
		m_strengthReceiver.RegisterOnMouseClick(OnMouseClick);
		
		m_magicReceiver.RegisterOnMouseOver(OnMagicReceiverMouseOver);
		m_magicReceiver.RegisterOnMouseClick(OnMouseClick);
		
		m_vitalityReceiver.RegisterOnMouseOver(OnVitalityReceiverMouseOver);
		m_vitalityReceiver.RegisterOnMouseClick(OnMouseClick);
		
		m_agilityReceiver.RegisterOnMouseOver(OnAgilityReceiverMouseOver);
		m_agilityReceiver.RegisterOnMouseClick(OnMouseClick);
		
		m_cunningReceiver.RegisterOnMouseOver(OnCunningReceiverMouseOver);
		m_cunningReceiver.RegisterOnMouseClick(OnMouseClick);
		
		m_backgroundMouseReceiver.RegisterOnMouseClick(OnMouseClick);
		
		m_tooltip = FindObjectOfType(typeof(Tooltip)) as Tooltip;
	}
	
	/// <summary>
	/// A full clear and header redraw happens only when the page changes. Asking for the current
	/// page again draws the body over the existing text without clearing it. InitializeDisplay runs
	/// while m_currentPage still holds the old page, so UpdateInstructions sees the previous value.
	/// </summary>
	public void DisplayPage(CharacterSheetPage newPage) {
		if (newPage != m_currentPage) {
			InitializeDisplay();
			
			m_currentPage = newPage;
		}
		
		switch (m_currentPage) {
			case CharacterSheetPage.Main: {
				DisplayMainPage();
				
				break;
			}
			
			case CharacterSheetPage.Upgrades: {
				DisplayUpgradesPage();
				
				break;
			}
			
			case CharacterSheetPage.Traits: {
				DisplayTraitsPage();
				
				break;
			}
			
			case CharacterSheetPage.Description: {
				DisplayDescriptionPage();
				
				break;
			}
			
			default: {
				break;
			}
		}
	}
	
	/// <summary>
	/// Draws the header shared by every page. The name line sits at column 11 on row size.y - 1.
	/// Level, HP, SP and Speed follow on rows size.y - 3 through size.y - 6.
	/// </summary>
	protected virtual void DisplayBasicInformation() {
		m_characterIcon.CopyAppearance(m_character.gameObject, false, false);
		m_characterIcon.Show();
		
		m_textArea.MoveCursor(new IVector2(11, m_textArea.size.y - 1));
		
		m_textArea.SetTextColor(TextArea.k_defaultTextColor);
		m_textArea.Write(GrammarUtility.Capitalize(m_character.fullName));
		
		// "New!" marks a capturable character that DemonReference does not report as being in the
		// active codex.
		if (m_character.captureable != null && DemonReference.IsInActiveCodex(m_character) == false) {
			m_textArea.SetTextColor(TextArea.k_defaultTextColor);
			m_textArea.Write(" (");
			
			m_textArea.SetTextColor(TextArea.k_highlightTextColor);
			m_textArea.Write("New!");
			
			m_textArea.SetTextColor(TextArea.k_defaultTextColor);
			m_textArea.Write(")");
		}
		m_character.WriteRankTag(m_textArea, " ", false);
		
		// A leader that is a Summoner but not the Player gets a "(Serves name)" suffix. The
		// player's own followers get no suffix.
		Entity master = AiController.GetLeaderOf(m_character.aiController);
		if (master is Summoner && !(master is Player)) {
			m_textArea.SetTextColor(TextArea.k_defaultTextColor);
			m_textArea.Write(" (Serves ");
			
			m_textArea.SetTextColor(new Color32(192, 64, 64, 255));
			m_textArea.Write(master.messageName);
			
			m_textArea.SetTextColor(TextArea.k_defaultTextColor);
			m_textArea.Write(")");
		}
		
		if (m_character.enchantable != null) {
		    m_statusDisplay.UpdateDisplay();
		}
		
		m_textArea.MoveCursor(new IVector2(11, m_textArea.size.y - 3));
		
		m_textArea.SetTextColor(TextArea.k_defaultTextColor);
		m_textArea.Write("Level : " + m_character.attributes.displayLevel + " (" + m_character.attributes.levelProgress + "%)");
		
		m_textArea.MoveCursor(new IVector2(11, m_textArea.size.y - 4));
		m_textArea.Write("HP    : ");
		m_character.damageable.WriteHealthTotal(m_textArea);
		
		m_textArea.MoveCursor(new IVector2(11, m_textArea.size.y - 5));
		
		m_textArea.SetTextColor(TextArea.k_defaultTextColor);
		m_textArea.Write("SP    : ");
		
		// SP colour thresholds, taking maximumStaminaCost as 10: stamina of 20 or more uses the
		// default colour, 10 to 19 is yellow, and below 10 alternates red and default at 0.25.
		// Update repeats this same logic, so a change here must be made there too.
		if (m_character.abilitySet.stamina >= m_character.abilitySet.maximumStaminaCost * 2) {
			m_textArea.SetTextColor(TextArea.k_defaultTextColor);
		}
		else if (m_character.abilitySet.stamina >= m_character.abilitySet.maximumStaminaCost) {
			m_textArea.SetTextColor(new Color32(255, 224, 0, 255));
		}
		else {
			m_textArea.SetTextColor(ColorUtility.AlternateColors(new Color32(224, 0, 0, 255), TextArea.k_defaultTextColor, 0.25f));
		}
		
		// PadLeft(3) keeps the column width fixed, so a stamina of 7 is written as "  7".
		m_textArea.Write(m_character.abilitySet.stamina.ToString().PadLeft(3));
		
		m_textArea.SetTextColor(TextArea.k_defaultTextColor);
		m_textArea.Write(" / " + m_character.abilitySet.maximumStamina.ToString().PadLeft(3));
		
		m_textArea.MoveCursor(new IVector2(11, m_textArea.size.y - 6));
		
		m_textArea.Write("Speed : ");
		m_character.attributes.WriteStatValue(m_textArea, DerivedStat.Speed);
	}
	
	/// <summary>
	/// Resistances start at column 0 on row size.y - 19. The Main, Traits and Description pages all
	/// call this.
	/// </summary>
	protected virtual void DisplayResistances() {
		m_textArea.MoveCursor(new IVector2(0, m_textArea.size.y - 19));
		
		m_character.resistances.WriteResistanceData(m_textArea);
	}
	
	/// <summary>
	/// The list always ends with exactly abilitySlots - 1 entries. With 8 slots, 10 learned
	/// abilities are trimmed to 7, and 3 learned are padded with 4 nulls, which become empty
	/// listings.
	/// </summary>
	protected void DisplayAbilities() {
		int displayCount = 0;
		List<Ability> playerAbilities = m_character.abilitySet.GetAllLearnedAbilities();
		while (playerAbilities.Count >= m_character.abilitySet.abilitySlots) {
			playerAbilities.RemoveAt(playerAbilities.Count - 1);
		}
		
		while (playerAbilities.Count < m_character.abilitySet.abilitySlots - 1) {
			playerAbilities.Add(null);
		}
		
		// Only the first call assigns abilities. If the learned set changes later, the shown
		// listings keep their original contents.
		if (m_abilityListings == null) {
			m_abilityListings = ListingManager.RequestAbilityListings(playerAbilities.Count);
			
			foreach (Ability ability in playerAbilities) {
				m_abilityListings[displayCount].ReconfigureDisplay(0, string.Empty, true, true, true, true);
				m_abilityListings[displayCount].Assign(m_character.abilitySet, ability, string.Empty);
				m_abilityListings[displayCount].Enable();
				m_abilityListings[displayCount].UpdateDisplay();
				m_abilityListings[displayCount].SetMouseDelegates(OnMouseClick, null);
				m_abilityListings[displayCount].Show();
				m_abilityListings[displayCount].transform.parent = transform;
				
				// Indices 0 to 3 stack at x = 0 on y = 4.5, 3.5, 2.5 and 1.5. Index 4 onward
				// restarts at y = 4.5 in a second column at x = 9, so index 5 lands at (9, 3.5).
				if (displayCount <= 3) {
					m_abilityListings[displayCount].transform.localPosition = new Vector3(0.0f, 4.5f - displayCount, 0.0f);
				}
				else {
					m_abilityListings[displayCount].transform.localPosition = new Vector3(9.0f, 4.5f - (displayCount - 4), 0.0f);
				}
				
				displayCount++;
			}
		}
		else {
			foreach (AbilityListing abilityListing in m_abilityListings) {
				abilityListing.Show();
			}
		}
	}
	
	/// <summary>
	/// Returns without drawing anything when the character has no brandable component or that
	/// component has no brand. The label goes at column 30, row size.y - 8, and the listing at
	/// local (9, 11.5).
	/// </summary>
	protected void DisplayBrand() {
		if (m_character.brandable == null || m_character.brandable.brand == null) {
			return;
		}
		
		m_textArea.MoveCursor(new IVector2(30, m_textArea.size.y - 8));
		
		m_textArea.SetTextColor(TextArea.k_defaultTextColor);
		m_textArea.Write("Soul Brand:");
		
		if (m_brandListing == null) {
			m_brandListing = ListingManager.RequestBrandListings(1)[0];
			m_brandListing.ReconfigureDisplay(0, string.Empty, true, true, false, false);
			m_brandListing.Assign(m_character.brandable.brand, string.Empty);
			m_brandListing.AssignCharacter(m_character);
			m_brandListing.Enable();
			m_brandListing.UpdateDisplay();
			m_brandListing.SetMouseDelegates(OnMouseClick, null);
			m_brandListing.Show();
			m_brandListing.transform.parent = transform;
			m_brandListing.transform.localPosition = new Vector3(9.0f, 11.5f, 0.0f);
		}
		else {
			m_brandListing.Show();
		}
	}
	
	/// <summary>
	/// Enabling the five receivers here means stat tooltips respond only while stats are on screen;
	/// CleanUp disables them again. The rows sit at size.y - 9, -11, -13, -15 and -17, one every
	/// k_stride rows.
	/// </summary>
	protected virtual void DisplayStats() {
		m_strengthReceiver.Enable();
		m_magicReceiver.Enable();
		m_vitalityReceiver.Enable();
		m_agilityReceiver.Enable();
		m_cunningReceiver.Enable();
		
		const int k_drawX = 4;
		const int k_startY = 9;
		const int k_stride = 2;
		
		m_textArea.MoveCursor(new IVector2(k_drawX, m_textArea.size.y - k_startY));
		m_strengthIcon.Show();
		
		m_textArea.SetTextColor(TextArea.k_defaultTextColor);
		m_textArea.Write("Strength : ");
		
		// A positive modifier writes the total in blue followed by marker '\x1e', and a negative
		// one writes it in orange followed by '\x1f'. With no modifier, the total keeps the
		// default colour set just before the label. The other four stats repeat this pattern.
		if (m_character.attributes.GetPrimaryStatModifier(PrimaryStat.Strength) > 0) {
			m_textArea.SetTextColor(new Color32(96, 96, 255, 255));
			m_textArea.Write(m_character.attributes.GetPrimaryStatTotal(PrimaryStat.Strength).ToString().PadLeft(3));
			m_textArea.Write('\x1e');
		}
		else if (m_character.attributes.GetPrimaryStatModifier(PrimaryStat.Strength) < 0) {
			m_textArea.SetTextColor(new Color32(255, 128, 0, 255));
			m_textArea.Write(m_character.attributes.GetPrimaryStatTotal(PrimaryStat.Strength).ToString().PadLeft(3));
			m_textArea.Write('\x1f');
		}
		else {
			m_textArea.Write(m_character.attributes.GetPrimaryStatTotal(PrimaryStat.Strength).ToString().PadLeft(3));
		}
		
		m_textArea.MoveCursor(new IVector2(k_drawX, m_textArea.size.y - (k_startY + k_stride * 1)));
		m_magicIcon.Show();
		
		m_textArea.SetTextColor(TextArea.k_defaultTextColor);
		m_textArea.Write("Magic    : ");
		
		if (m_character.attributes.GetPrimaryStatModifier(PrimaryStat.Magic) > 0) {
			m_textArea.SetTextColor(new Color32(96, 96, 255, 255));
			m_textArea.Write(m_character.attributes.GetPrimaryStatTotal(PrimaryStat.Magic).ToString().PadLeft(3));
			m_textArea.Write('\x1e');
		}
		else if (m_character.attributes.GetPrimaryStatModifier(PrimaryStat.Magic) < 0) {
			m_textArea.SetTextColor(new Color32(255, 128, 0, 255));
			m_textArea.Write(m_character.attributes.GetPrimaryStatTotal(PrimaryStat.Magic).ToString().PadLeft(3));
			m_textArea.Write('\x1f');
		}
		else {
			m_textArea.Write(m_character.attributes.GetPrimaryStatTotal(PrimaryStat.Magic).ToString().PadLeft(3));
		}
		
		m_textArea.MoveCursor(new IVector2(k_drawX, m_textArea.size.y - (k_startY + k_stride * 2)));
		m_vitalityIcon.Show();
		
		m_textArea.SetTextColor(TextArea.k_defaultTextColor);
		m_textArea.Write("Vitality : ");
		
		if (m_character.attributes.GetPrimaryStatModifier(PrimaryStat.Vitality) > 0) {
			m_textArea.SetTextColor(new Color32(96, 96, 255, 255));
			m_textArea.Write(m_character.attributes.GetPrimaryStatTotal(PrimaryStat.Vitality).ToString().PadLeft(3));
			m_textArea.Write('\x1e');
		}
		else if (m_character.attributes.GetPrimaryStatModifier(PrimaryStat.Vitality) < 0) {
			m_textArea.SetTextColor(new Color32(255, 128, 0, 255));
			m_textArea.Write(m_character.attributes.GetPrimaryStatTotal(PrimaryStat.Vitality).ToString().PadLeft(3));
			m_textArea.Write('\x1f');
		}
		else {
			m_textArea.Write(m_character.attributes.GetPrimaryStatTotal(PrimaryStat.Vitality).ToString().PadLeft(3));
		}
		
		m_textArea.MoveCursor(new IVector2(k_drawX, m_textArea.size.y - (k_startY + k_stride * 3)));
		m_agilityIcon.Show();
		
		m_textArea.SetTextColor(TextArea.k_defaultTextColor);
		m_textArea.Write("Agility  : ");
		
		if (m_character.attributes.GetPrimaryStatModifier(PrimaryStat.Agility) > 0) {
			m_textArea.SetTextColor(new Color32(96, 96, 255, 255));
			m_textArea.Write(m_character.attributes.GetPrimaryStatTotal(PrimaryStat.Agility).ToString().PadLeft(3));
			m_textArea.Write('\x1e');
		}
		else if (m_character.attributes.GetPrimaryStatModifier(PrimaryStat.Agility) < 0) {
			m_textArea.SetTextColor(new Color32(255, 128, 0, 255));
			m_textArea.Write(m_character.attributes.GetPrimaryStatTotal(PrimaryStat.Agility).ToString().PadLeft(3));
			m_textArea.Write('\x1f');
		}
		else {
			m_textArea.Write(m_character.attributes.GetPrimaryStatTotal(PrimaryStat.Agility).ToString().PadLeft(3));
		}
		
		m_textArea.MoveCursor(new IVector2(k_drawX, m_textArea.size.y - (k_startY + k_stride * 4)));
		m_cunningIcon.Show();
		
		m_textArea.SetTextColor(TextArea.k_defaultTextColor);
		m_textArea.Write("Cunning  : ");
		
		if (m_character.attributes.GetPrimaryStatModifier(PrimaryStat.Cunning) > 0) {
			m_textArea.SetTextColor(new Color32(96, 96, 255, 255));
			m_textArea.Write(m_character.attributes.GetPrimaryStatTotal(PrimaryStat.Cunning).ToString().PadLeft(3));
			m_textArea.Write('\x1e');
		}
		else if (m_character.attributes.GetPrimaryStatModifier(PrimaryStat.Cunning) < 0) {
			m_textArea.SetTextColor(new Color32(255, 128, 0, 255));
			m_textArea.Write(m_character.attributes.GetPrimaryStatTotal(PrimaryStat.Cunning).ToString().PadLeft(3));
			m_textArea.Write('\x1f');
		}
		else {
			m_textArea.Write(m_character.attributes.GetPrimaryStatTotal(PrimaryStat.Cunning).ToString().PadLeft(3));
		}
	}
	
	/// <summary>
	/// The "Relic Upgrades" label is written for any character. Everything after it needs a
	/// Summoner, and only the Player also shows its available points.
	/// </summary>
	protected void DisplayUpgrades() {
		m_textArea.MoveCursor(new IVector2(0, m_textArea.size.y - 8));
		
		m_textArea.SetTextColor(TextArea.k_defaultTextColor);
		m_textArea.Write("Relic Upgrades ");
		
		Summoner target = m_character as Summoner;
		if (target == null) {
			return;
		}
		
		if (target is Player) {
			m_textArea.SetTextColor(new Color32(255, 224, 0, 255));
			m_textArea.Write("(Available Points: " +  Demon.player.upgradePoints + ")");
		}
		
		if (m_upgradeListings == null) {
			// The listing count is fixed from target.upgrades.Count at first creation.
			m_upgradeListings = ListingManager.RequestUpgradeListings(target.upgrades.Count);
			
			int displayCount = 0;
			foreach (Upgrade upgrade in target.upgrades) {
				m_upgradeListings[displayCount].ReconfigureDisplay(0, string.Empty, true, true, false);
				m_upgradeListings[displayCount].Assign(upgrade, string.Empty);
				m_upgradeListings[displayCount].Enable();
				m_upgradeListings[displayCount].UpdateDisplay();
				m_upgradeListings[displayCount].Show();
				m_upgradeListings[displayCount].transform.parent = transform;
				
				// Indices 0 to 9 run down x = 0 from y = 11.25 to 2.25. Index 10 onward restarts
				// at y = 11.25 in a second column at x = 9, so index 12 lands at (9, 9.25).
				if (displayCount <= 9) {
					m_upgradeListings[displayCount].transform.localPosition = new Vector3(0.0f, 11.25f - displayCount, 0.0f);
				}
				else {
					m_upgradeListings[displayCount].transform.localPosition = new Vector3(9.0f, 11.25f - (displayCount - 10), 0.0f);
				}
				
				displayCount++;
			}
		}
		else {
			foreach (UpgradeListing upgradeListing in m_upgradeListings) {
				upgradeListing.Show();
			}
		}
	}
	
	/// <summary>
	/// The basic attack is ability index 0 in the character's abilitySet. Its listing is placed at
	/// local (0, 11.5), under the label on row size.y - 8. The Traits section always shows
	/// "-none-".
	/// </summary>
	protected void DisplayTraits() {
		m_textArea.MoveCursor(new IVector2(0, m_textArea.size.y - 8));
		
		m_textArea.SetTextColor(TextArea.k_defaultTextColor);
		m_textArea.WriteAndWrap("Basic Attack:");
		
		if (m_basicAttackListing == null) {
			m_basicAttackListing = ListingManager.RequestAbilityListings(1)[0];
		}
		m_basicAttackListing.ReconfigureDisplay(0, string.Empty, true, true, true, true);
		// The listing is reassigned on every call, so it follows the current character's ability
		// 0.
		m_basicAttackListing.Assign(m_character.abilitySet, m_character.abilitySet.GetAbility(0), string.Empty);
		m_basicAttackListing.Enable();
		m_basicAttackListing.UpdateDisplay();
		m_basicAttackListing.SetMouseDelegates(OnMouseClick, null);
		m_basicAttackListing.Show();
		m_basicAttackListing.transform.parent = transform;
		m_basicAttackListing.transform.localPosition = new Vector3(0.0f, 11.5f, 0.0f);
		
		DisplayModifier();
		
		m_textArea.MoveCursor(new IVector2(0, m_textArea.size.y - 12));
		
		m_textArea.SetTextColor(TextArea.k_defaultTextColor);
		m_textArea.Write("Traits:");
		
		m_textArea.MoveCursor(new IVector2(0, m_textArea.size.y - 14));
		m_textArea.Write("  -none- ");
	}
	
	/// <summary>
	/// When a passed modifier exists, its label goes at column 30, row size.y - 8. The label reads
	/// "Active" if the character has a non-empty prefix and "Passed" otherwise. The listing sits at
	/// local (9, 11.5) with no mouse delegates. Without a modifier, any existing listing is hidden.
	/// </summary>
	protected virtual void DisplayModifier() {
		if (m_character.passedModifier != null) {
			m_textArea.MoveCursor(new IVector2(30, m_textArea.size.y - 8));
			
			m_textArea.SetTextColor(TextArea.k_defaultTextColor);
			
			if (m_character.prefix != string.Empty) {
				m_textArea.WriteAndWrap("Active Modifier:");
			}
			else {
				m_textArea.WriteAndWrap("Passed Modifier:");
			}
			
			if (m_modifierListing == null) {
				m_modifierListing = ListingManager.RequestModifierListings(1)[0];
			}
			m_modifierListing.ReconfigureDisplay(0, string.Empty, true);
			m_modifierListing.Assign(m_character.passedModifier, string.Empty);
			m_modifierListing.Enable();
			m_modifierListing.UpdateDisplay();
			m_modifierListing.SetMouseDelegates(null, null);
			m_modifierListing.Show();
			m_modifierListing.transform.parent = transform;
			m_modifierListing.transform.localPosition = new Vector3(9.0f, 11.5f, 0.0f);
		}
		else if (m_modifierListing != null) {
			m_modifierListing.Hide();
		}
	}
	
	/// <summary>
	/// Drawn in this order on top of the header that InitializeDisplay already wrote.
	/// </summary>
	protected void DisplayMainPage() {
		DisplayStats();
		DisplayBrand();
		DisplayResistances();
		DisplayAbilities();
	}
	
	protected void DisplayUpgradesPage() {
		DisplayUpgrades();
	}
	
	protected void DisplayTraitsPage() {
		DisplayTraits();
		DisplayModifier();
		DisplayResistances();
		DisplayAbilities();
	}
	
	/// <summary>
	/// Text wraps from column 0, row size.y - 8. For a RelicWraith, a ghost note is appended to the
	/// description.
	/// </summary>
	protected void DisplayDescriptionPage() {
		
		m_textArea.MoveCursor(new IVector2(0, m_textArea.size.y - 8));
		
		m_textArea.SetTextColor(TextArea.k_defaultTextColor);
		
		RelicWraith rw = m_character as RelicWraith;
		string ghostDesc = string.Empty;
		if (rw != null) {
			// A ghostId of 0 or less gets only the generic line. Otherwise the note gives the id
			// and spawnCount, and adds killCount only when it is above zero.
			if (rw.ghostId <= 0) {
				ghostDesc = "This particular Wraith seems eerily familiar to you...";
			}
			else {
				ghostDesc = "As you examine the Wraith, the number " + rw.ghostId + " seems to float in your mind. ";
				
				if (rw.killCount > 0) {
					ghostDesc += "You also sense it has been encountered " + rw.spawnCount + " time(s), "
							  +  "and killed " + rw.killCount + " summoner(s).";
				}
				else {
					ghostDesc += "You also sense it has been encountered " + rw.spawnCount + " time(s).";
				}
			}
		}
		
		m_textArea.WriteAndWrap(m_character.description + " " + ghostDesc);

		DisplayResistances();
		DisplayAbilities();
	}
	
	/// <summary>
	/// Input is registered before anything is drawn. Update polls it every frame and OnDestroy
	/// unregisters it.
	/// </summary>
	public virtual void Initialize(Character character, CharacterSheetResult characterSheetResultDelegate = null) {
		InputManager.RegisterInputReceiver(this);
		
		// An inactive character is instantiated, prepared with InitializeForViewing and fully
		// healed. The sheet then reads this copy, never the original.
		if (character.gameObject.activeInHierarchy) {
			m_character = character;
		}
		else {
			m_temporaryCharacter = Instantiate(character) as Character;
			m_temporaryCharacter.InitializeForViewing();
			m_temporaryCharacter.FullyHeal();
			
			m_character = m_temporaryCharacter;
		}
		
		m_characterSheetResultDelegate = characterSheetResultDelegate;
		
		InitializeDisplay();
		
		// Starts on Description when the first-page option reads "Lore". That differs from the
		// constructor's Main, so DisplayPage performs a second InitializeDisplay. Any other
		// setting opens Main with no extra clear.
		if (OptionManager.firstPage.currentSettingString == "Lore") {
			DisplayPage(CharacterSheetPage.Description);
		}
		else {
			DisplayPage(CharacterSheetPage.Main);
		}
	}
	
	/// <summary>
	/// Hides everything the page methods may have shown, so a page switch starts from a blank set.
	/// Lazily created listings are null-checked; the serialized icons and receivers are not.
	/// </summary>
	protected void CleanUp() {
		if (m_basicAttackListing != null) {
			m_basicAttackListing.Hide();
		}
		
		if (m_modifierListing != null) {
			m_modifierListing.Hide();
		}
		
		m_strengthIcon.Hide();
		m_magicIcon.Hide();
		m_vitalityIcon.Hide();
		m_agilityIcon.Hide();
		m_cunningIcon.Hide();
		
		m_strengthReceiver.Disable();
		m_magicReceiver.Disable();
		m_vitalityReceiver.Disable();
		m_agilityReceiver.Disable();
		m_cunningReceiver.Disable();
		
		if (m_abilityListings != null) {
			foreach (AbilityListing abilityListing in m_abilityListings) {
				abilityListing.Hide();
			}
		}
		
		if (m_brandListing != null) {
			m_brandListing.Hide();
		}
		
		if (m_upgradeListings != null) {
			foreach (UpgradeListing upgradeListing in m_upgradeListings) {
				upgradeListing.Hide();
			}
		}
	}
	
	/// <summary>
	/// Everything here runs on every page change: clear the text, hide the old page's widgets, lay
	/// out the status display and draw the header.
	/// </summary>
	protected void InitializeDisplay() {
		m_textArea.Clear();
		m_textArea.Show();
		m_backgroundMouseReceiver.Enable();
		
		CleanUp();
		
		// The status display shows at most 4 effects. It is placed at grid cell (44, size.y - 3),
		// then nudged by (+0.1, -0.2, -0.1).
		m_statusDisplay.SetDisplayLimit(4);
		m_statusDisplay.Assign(m_character);
		
		m_statusDisplay.gameObject.transform.position = m_textArea.GetPositionOf(new IVector2(44, m_textArea.size.y - 3));
		m_statusDisplay.gameObject.transform.position = new Vector3(m_statusDisplay.gameObject.transform.position.x + 0.1f,
		                                                            m_statusDisplay.gameObject.transform.position.y - 0.2f,
		                                                            m_statusDisplay.gameObject.transform.position.z - 0.1f);
		m_statusDisplay.Show();
		
		DisplayBasicInformation();
		
		// Parents the sheet to the main camera at local offset (-9, -6.8, 2), so it stays fixed on
		// screen as the camera moves.
		transform.position = Camera.main.transform.position;
		transform.parent = Camera.main.transform;
		transform.localPosition = new Vector3(-9.0f, -6.8f, 2.0f);
		
		UpdateInstructions();
	}
	
	/// <summary>
	/// Sends the tooltip the stat, its icon as anchor, the character, its current level and its
	/// total including modifiers. The other four hover handlers differ only in the stat and icon.
	/// </summary>
	public virtual void OnAgilityReceiverMouseOver(MouseReceiver receiver) {
		m_tooltip.UpdateWithPrimaryStat(PrimaryStat.Agility, m_agilityIcon.gameObject, m_character, m_character.attributes.currentLevel, m_character.attributes.GetPrimaryStatTotal(PrimaryStat.Agility));
	}
	
	public virtual void OnCunningReceiverMouseOver(MouseReceiver receiver) {
		m_tooltip.UpdateWithPrimaryStat(PrimaryStat.Cunning, m_cunningIcon.gameObject, m_character, m_character.attributes.currentLevel, m_character.attributes.GetPrimaryStatTotal(PrimaryStat.Cunning));
	}
	
	public virtual void OnMagicReceiverMouseOver(MouseReceiver receiver) {
		m_tooltip.UpdateWithPrimaryStat(PrimaryStat.Magic, m_magicIcon.gameObject, m_character, m_character.attributes.currentLevel, m_character.attributes.GetPrimaryStatTotal(PrimaryStat.Magic));
	}
	
	public virtual void OnStrengthReceiverMouseOver(MouseReceiver receiver) {
		m_tooltip.UpdateWithPrimaryStat(PrimaryStat.Strength, m_strengthIcon.gameObject, m_character, m_character.attributes.currentLevel, m_character.attributes.GetPrimaryStatTotal(PrimaryStat.Strength));
	}
	
	public virtual void OnVitalityReceiverMouseOver(MouseReceiver receiver) {
		m_tooltip.UpdateWithPrimaryStat(PrimaryStat.Vitality, m_vitalityIcon.gameObject, m_character, m_character.attributes.currentLevel, m_character.attributes.GetPrimaryStatTotal(PrimaryStat.Vitality));
	}
	
	/// <summary>
	/// Does nothing. Every click registration in this class routes here.
	/// </summary>
	public void OnMouseClick(MouseReceiver receiver, Event clickEvent) {
	}
	
	/// <summary>
	/// From Description, the previous page is Upgrades for a Summoner and Traits for any other
	/// character.
	/// </summary>
	protected void PreviousPage() {
		switch (m_currentPage) {
			case CharacterSheetPage.Description: {
				if (m_character is Summoner) {
					DisplayPage(CharacterSheetPage.Upgrades);
				}
				else {
					DisplayPage(CharacterSheetPage.Traits);
				}
				
				break;
			}
			
			case CharacterSheetPage.Main: {
				DisplayPage(CharacterSheetPage.Description);
				
				break;
			}
			
			case CharacterSheetPage.Traits: {
				DisplayPage(CharacterSheetPage.Main);
				
				break;
			}
			
			case CharacterSheetPage.Upgrades: {
				DisplayPage(CharacterSheetPage.Traits);
				
				break;
			}
			
			default: {
				break;
			}
		}
	}
	
	/// <summary>
	/// From Traits, a Summoner goes on to Upgrades; other characters wrap to Description.
	/// </summary>
	protected void NextPage() {
		switch (m_currentPage) {
			case CharacterSheetPage.Description: {
				DisplayPage(CharacterSheetPage.Main);
				
				break;
			}
			
			case CharacterSheetPage.Main: {
				DisplayPage(CharacterSheetPage.Traits);
				
				break;
			}
			
			case CharacterSheetPage.Traits: {
				if (m_character is Summoner) {
					DisplayPage(CharacterSheetPage.Upgrades);
				}
				else {
					DisplayPage(CharacterSheetPage.Description);
				}
				
				break;
			}
			
			case CharacterSheetPage.Upgrades: {
				DisplayPage(CharacterSheetPage.Description);
				
				break;
			}
			
			default: {
				break;
			}
		}
	}
	
	protected virtual void ProcessInput() {
		// Drains this receiver's events one at a time. Non-key events and unrecognised keys are
		// skipped, and the method returns after the first key it acts on.
		for (Event inputEvent = InputManager.GetNextInputEvent(this); inputEvent != null; inputEvent = InputManager.GetNextInputEvent(this)) {
			if (inputEvent.isKey) {
				// DestroyImmediate triggers OnDestroy at once, which removes the viewing copy and
				// unregisters input. The return is required because the object no longer exists.
				if (inputEvent.keyCode == KeyCode.Escape) {
					if (m_characterSheetResultDelegate != null) {
						m_characterSheetResultDelegate.Invoke(CharacterSheetResponse.Cancel);
					}
					
					DestroyImmediate(gameObject);
					Resources.UnloadUnusedAssets();
					return;
				}
				else if (inputEvent.keyCode == KeyCode.Return) {
					if (m_characterSheetResultDelegate != null) {
						m_characterSheetResultDelegate.Invoke(CharacterSheetResponse.Accept);
					}
					
					DestroyImmediate(gameObject);
					Resources.UnloadUnusedAssets();
					return;
				}
				else if (inputEvent.keyCode == KeyCode.LeftArrow || inputEvent.keyCode == KeyCode.Period || inputEvent.keyCode == KeyCode.Less) {
					PreviousPage();
					
					return;
				}
				else if (inputEvent.keyCode == KeyCode.RightArrow || inputEvent.keyCode == KeyCode.Comma || inputEvent.keyCode == KeyCode.Greater) {
					NextPage();
					
					return;
				}
				else if (inputEvent.keyCode == KeyCode.F1 || inputEvent.keyCode == KeyCode.Slash && inputEvent.shift) {
					DocumentViewer documentViewer = (GameObject.Instantiate(Resources.Load("Prefabs/UI/Components/DocumentViewer")) as GameObject).GetComponent<DocumentViewer>();
					documentViewer.Initialize("TableOfContents");
					
					return;
				}
			}
		}
	}
	
	/// <summary>
	/// Rewrites the HP and SP cells in place each frame at the same positions
	/// DisplayBasicInformation uses. The modifier listing refreshes only on the Traits page. Input
	/// is processed last because it may destroy this object.
	/// </summary>
	public void Update() {
		if (m_character.enchantable != null) {
		    m_statusDisplay.UpdateDisplay();
		}
		
		if (m_character.damageable != null) {
			m_textArea.MoveCursor(new IVector2(11, m_textArea.size.y - 4));
			
			m_textArea.SetTextColor(TextArea.k_defaultTextColor);
			m_textArea.Write("HP    : ");
		    
			m_character.damageable.WriteHealthTotal(m_textArea, false);
		}
		
		if (m_character.abilitySet != null) {
			m_textArea.MoveCursor(new IVector2(11, m_textArea.size.y - 5));
			
			m_textArea.SetTextColor(TextArea.k_defaultTextColor);
			m_textArea.Write("SP    : ");
			
			if (m_character.abilitySet.stamina >= m_character.abilitySet.maximumStaminaCost * 2) {
				m_textArea.SetTextColor(TextArea.k_defaultTextColor);
			}
			else if (m_character.abilitySet.stamina >= m_character.abilitySet.maximumStaminaCost) {
				m_textArea.SetTextColor(new Color32(255, 224, 0, 255));
			}
			else {
				m_textArea.SetTextColor(ColorUtility.AlternateColors(new Color32(224, 0, 0, 255), TextArea.k_defaultTextColor, 0.25f));
			}
			
			m_textArea.Write(m_character.abilitySet.stamina.ToString().PadLeft(3));
			
			m_textArea.SetTextColor(TextArea.k_defaultTextColor);
			m_textArea.Write(" / " + m_character.abilitySet.maximumStamina.ToString().PadLeft(3));
		}
		
		if (m_modifierListing != null && m_currentPage == CharacterSheetPage.Traits) {
			m_modifierListing.UpdateDisplay();
		}
		
		ProcessInput();
	}
	
	/// <summary>
	/// Destroys the viewing copy made by Initialize, if any, then stops receiving input.
	/// </summary>
	public void OnDestroy() {
		if (m_temporaryCharacter != null) {
			DestroyImmediate(m_temporaryCharacter.gameObject);
			Resources.UnloadUnusedAssets();
		}
		
	    InputManager.UnregisterInputReceiver(this);
	}
}
