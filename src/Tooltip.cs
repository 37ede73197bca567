/*
 * Shows one tooltip panel for whatever the UI reports as hovered: an ability, primary stat,
 * character, enchantment, item, modifier, option, portal, relic, upgrade or interactable. Callers
 * keep calling the matching UpdateWith method while the hover lasts. Each call resets a 0.1 second
 * countdown, and the panel is cleared and redrawn only when the subject differs from the stored
 * one. On a redraw, every other subject field is nulled, so the next change of subject is
 * detected. Update counts the timer down, flips the panel between two configured positions based
 * on mouse x, and clears all subjects and hides once the timer runs out.
 */
using UnityEngine;

// Tooltip that holders information about an ability and an icon.
[AddComponentMenu("UI/Tooltip")]
public class Tooltip : MonoBehaviour
{
	// Enum describing what side of the player the tooltip is visible on.
	protected enum VisibleSide
	{
		/// <summary>
		/// Left places the panel at m_leftSideX/m_leftSideY and Right places it at
		/// m_rightSideX/m_rightSideY; Right is the starting side.
		/// </summary>
		Left,
		Right
	}

	// Text area that displays metadata for stuff.
	[SerializeField] protected TextArea m_textArea;

	// Icon that displays the sprite forthe thing tooltiped.
	[SerializeField] protected Icon m_tooltipIcon;

	// Coordinates to use when Vigil is on the right
	[SerializeField] protected float m_leftSideX;
	/// <summary>
	/// Applied as localPosition, keeping the current z, whenever Show or Update flips m_visibleSide
	/// to Left.
	/// </summary>
	[SerializeField] protected float m_leftSideY;

	// COordinates to use when Vigil is on the left
	[SerializeField] protected float m_rightSideX;
	/// <summary>
	/// Applied the same way when the panel flips back to Right.
	/// </summary>
	[SerializeField] protected float m_rightSideY;

	// Current AbilitySelectRequest in the scene
	protected AbilitySelectRequest m_abilitySelectRequest;

	// What we're currently tooltipping.
	protected Ability m_ability = null;
	/// <summary>
	/// Each UpdateWith method compares its argument only against its own field, and a redraw clears
	/// all the others, so a redraw leaves at most one of them set.
	/// </summary>
	protected PrimaryStat m_baseStat = PrimaryStat.None;
	/// <summary>
	/// Found once in Awake. UpdateWithCharacter forwards the hovered character's brand to it only
	/// when it was found.
	/// </summary>
	protected BrandTooltip m_brandTooltip = null;
	protected Character m_character = null;
	protected EnchantmentType m_enchantmentType = EnchantmentType.None;
	protected Item m_item = null;
	protected CharacterModifier m_modifier = null;
	protected Option m_option = null;
	protected Portal m_portal = null;
	protected Relic m_relic = null;
	protected Upgrade m_upgrade = null;
	protected Interactable m_interactable = null;

	// Countdown for when this is 0, it deactivates itself.
	protected float m_timeUntilSelfHide = 0.1f;

	// Whether the tooltip's components are active.
	protected bool m_visible = false;

	// What side of the screen the tooltip is visible on. Determines postion of tooltip
	protected Tooltip.VisibleSide m_visibleSide = Tooltip.VisibleSide.Right;

	// Last enemy character tooltipped, for comparing their stat resistances to yours.
	protected Character m_lastFriendlyCharacter = null;
	/// <summary>
	/// UpdateWithCharacter sets m_lastFriendlyCharacter when it newly draws a Player-faction
	/// character and sets m_lastEnemyCharacter when it newly draws an Enemy-faction one.
	/// UpdateWithPrimaryStat uses whichever belongs to the opposite side from the stat's owner as
	/// the comparison target. The self-hide path in Update never resets either field.
	/// </summary>
	protected Character m_lastEnemyCharacter = null; // if m_lastFriendlyCharacter is an enemy we don't show their resist to themselves.

	// Messily copypasted getters because I don't feel like messing with the file header right now.
	public Ability ability { get { return m_ability; } }
	public Item item { get { return m_item; } }

	// Whether or not the tooltip is visible.
	public bool visible { get { return m_visible; } }

	// Turns off the tooltip graphics.
	public void Hide()
	{
		// Only the graphics and m_visible change here. The subject fields and written text stay as
		// they were; clearing subjects happens only on the self-hide path in Update.
		m_textArea.Hide();
		m_tooltipIcon.Hide();
		m_visible = false;
	}

	// Turns on the tooltip graphics.
	public void Show()
	{
		// Move the tooltip if the mouse is close to its left shoulder AND the mouse is controlled by the player.
		if (Input.mousePosition.x > Screen.width - 330 && InputManager.TopInputRequester() is PlayerController)
		{
			// If we're on the right side, move to left side.
			if (m_visibleSide == VisibleSide.Right)
			{
				transform.localPosition = new Vector3(m_leftSideX, m_leftSideY, transform.localPosition.z);
				m_visibleSide = VisibleSide.Left;
			}
		}
		// Move the tooltip the opposite way if we don't need it on the right side.
		else if (Input.mousePosition.x <= Screen.width - 340 || !(InputManager.TopInputRequester() is PlayerController))
		{
			// The two thresholds differ by ten pixels and so form a dead band. On a 1920-wide
			// screen with the player in control, the panel moves left when x > 1590 and back right
			// when x <= 1580. At x = 1585 it keeps whichever side it already has. When the top
			// input requester is not a PlayerController, the panel always goes right.
			if (m_visibleSide == VisibleSide.Left)
			{
				transform.localPosition = new Vector3(m_rightSideX, m_rightSideY, transform.localPosition.z);
				m_visibleSide = VisibleSide.Right;
			}
		}

		// m_visible is set here, and Update only repositions the panel while it is true.
		m_textArea.Show();
		m_tooltipIcon.Show();
		m_visible = true;
	}

	/// <summary>
	/// If no BrandTooltip exists in the scene, m_brandTooltip stays null and character tooltips
	/// skip brand info.
	/// </summary>
	public void Awake()
	{
		m_brandTooltip = GameObject.FindObjectOfType<BrandTooltip>();
	}

	public void Update()
	{
		// The timer is positive only after an UpdateWith call has reset it to 0.1. Once it reaches
		// zero or less, nothing here runs until the next reset.
		if (m_timeUntilSelfHide > 0f)
		{
			// While hovering continues, the timer is back at 0.1 whenever this runs, so
			// repositioning uses the same 330/340-pixel rule as Show. After the first frame
			// without a refresh takes it below 0.09, the panel stays put until it hides.
			if (m_visible && m_timeUntilSelfHide >= 0.09f)
			{
				// Move the tooltip the correct way if the mouse is close to its shoulder AND the mouse is controlled by the player.
				if (Input.mousePosition.x > Screen.width - 330 && InputManager.TopInputRequester() is PlayerController)
				{
					// If we're on the right side, move to left side.
					if (m_visibleSide == VisibleSide.Right)
					{
						transform.localPosition = new Vector3(m_leftSideX, m_leftSideY, transform.localPosition.z);
						m_visibleSide = VisibleSide.Left;
					}
				}
				else if (Input.mousePosition.x <= Screen.width - 340 || !(InputManager.TopInputRequester() is PlayerController))
				{
					if (m_visibleSide == VisibleSide.Left)
					{
						transform.localPosition = new Vector3(m_rightSideX, m_rightSideY, transform.localPosition.z);
						m_visibleSide = VisibleSide.Right;
					}
				}
			}

			// At 60 frames per second the timer drops by about 0.0167 per frame, so roughly six
			// frames without a refresh pass before the panel hides.
			m_timeUntilSelfHide -= Time.deltaTime;
			if (m_timeUntilSelfHide <= 0)
			{
				// Because every subject is cleared here, hovering the same thing again after the
				// hide counts as a change and redraws the whole panel.
				m_ability = null;
				m_baseStat = PrimaryStat.None;
				m_character = null;
				m_enchantmentType = EnchantmentType.None;
				m_item = null;
				m_modifier = null;
				m_option = null;
				m_portal = null;
				m_relic = null;
				m_upgrade = null;
				m_interactable = null;
				Hide();
			}
		}
	}

	// Updates the tooltip with the new information.
	public void UpdateWithAbility(AbilitySet abilitySet, Ability ability)
	{
		// An empty shortcut makes the three-argument overload skip the bracketed shortcut label.
		UpdateWithAbility(abilitySet, ability, string.Empty);
	}
	
	/// <summary>
	/// Draws in order: the name, the optional shortcut, the cost or kind label, the resistance
	/// type, the targeting label, the range strip, the description, and cooldowns. abilitySet
	/// supplies the user for stamina cost and range. When abilitySet is null, the base stamina cost
	/// is shown and ranges are asked for a null user.
	/// </summary>
	public void UpdateWithAbility(AbilitySet abilitySet, Ability ability, string keyboardShortcut)
	{
		// A null ability clears only m_ability and returns without hiding or touching the timer,
		// so the panel stays up until the countdown runs out.
		if (ability == null)
		{
			m_ability = null;
			return;
		}

		m_timeUntilSelfHide = 0.1f;
		if (m_ability != ability) // As the mouse hovers, it gets continually updated with the same information which causes the number and icon to blink, so check first.
		{
			Show();
			m_textArea.Clear();
			m_textArea.SetTextColor(TextArea.k_defaultTextColor);
			m_ability = ability;
			m_baseStat = PrimaryStat.None;
			m_character = null;
			m_enchantmentType = EnchantmentType.None;
			m_item = null;
			m_modifier = null;
			m_option = null;
			m_portal = null;
			m_relic = null;
			m_upgrade = null;
			m_interactable = null;
			Entity user = null;
			if (abilitySet != null)
			{
				user = abilitySet.entity;
			}
			m_tooltipIcon.CopyAppearance(m_ability.gameObject);
			m_textArea.MoveCursor(new IVector2(4, m_textArea.size.y - 1));
			m_textArea.Write(GrammarUtility.Capitalize(m_ability.name));
			if (keyboardShortcut != string.Empty)
			{
				m_textArea.SetTextColor(new Color32(255, 64, 255, 255));
				// Only the first character is checked. A shortcut of "3" writes " [3]", while an
				// uppercase letter such as "Q" writes " [Shift-q]".
				if (keyboardShortcut[0] < 'A' || keyboardShortcut[0] > 'Z')
				{
					m_textArea.Write(" [" + keyboardShortcut + "]");
				}
				else
				{
					m_textArea.Write(" [Shift-" + keyboardShortcut.ToLower() + "]");
				}
				m_textArea.SetTextColor(TextArea.k_defaultTextColor);
			}

			// activeAbility is null for any ability that is not an ActiveAbility, and the kind
			// column labels those Passive.
			ActiveAbility activeAbility = ability as ActiveAbility;
			// Don't show sp cost, non-melee or cone for certain abilities.
			if (!(m_ability is PlaceholderAbility))
			{
				string type = string.Empty;
				bool cheap = false;
				bool expensive = false;

				// An active ability with no reaction triggers shows its stamina cost. When a set
				// is given, the user-adjusted cost is shown, green when below base and red when
				// above. For example, base 10 with a user cost of 8 gives a green "8 SP".
				if (activeAbility != null && activeAbility.reactionTriggers.Count == 0)
				{
					if (abilitySet != null)
					{
						int cost = activeAbility.GetStaminaCost(abilitySet.entity);
						int baseCost = activeAbility.baseStaminaCost;
						if (cost < baseCost)
						{
							cheap = true;
						}
						if (cost > baseCost)
						{
							expensive = true;
						}
						type = activeAbility.GetStaminaCost(abilitySet.entity) + " SP";
					}
					else
					{
						type = activeAbility.baseStaminaCost + " SP";
					}
				}
				else if (activeAbility == null)
				{
					type = "Passive";
				}
				else if (activeAbility != null && activeAbility.reactionTriggers.Count > 0)
				{
					// Only the first reaction trigger decides between Aura and Reactive.
					if (activeAbility.reactionTriggers[0] == ReactionType.AuraTick)
					{
						type = "Aura";
					}
					else
					{
						type = "Reactive";
					}
				}
				// Right-aligns the label on the title row by starting it type.Length columns from
				// the right edge. For example, "12 SP" in a 32-column area starts at column 27.
				m_textArea.MoveCursor(new IVector2(m_textArea.size.x - type.Length, m_textArea.size.y - 1));
				if (cheap)
				{
					m_textArea.SetTextColor(new Color32(0, 255, 0, 255));
				}
				else if (expensive)
				{
					m_textArea.SetTextColor(new Color32(255, 0, 0, 255));
				}
				else
				{
					m_textArea.SetTextColor(TextArea.k_defaultTextColor);
				}
				m_textArea.Write(type);
				m_textArea.MoveCursor(new IVector2(4, m_textArea.size.y - 2));
				// The resistance type's enum value indexes the colour table, so the table needs
				// one entry per resistance type.
				m_textArea.SetTextColor(Resistances.k_resistanceTypeColors[(int)m_ability.resistanceType]);
				m_textArea.Write(m_ability.resistanceType.ToString());

				string areaTypeString = string.Empty;
				if (activeAbility != null)
				{
					// Min and max range both 0 gives Self, and equal ranges of 1 give Melee. Every
					// other case starts as Ranged and is then narrowed by subclass. For example,
					// min 2 and max 5 on a ProjectileAbility becomes Projectile.
					if (activeAbility.minRange == 0 && activeAbility.GetMaxRangeForUser(user) == 0)
					{
						areaTypeString = "Self";
					}
					else if (activeAbility.minRange == activeAbility.GetMaxRangeForUser(user))
					{
						if (activeAbility.minRange == 1)
						{
							areaTypeString = "Melee";
						}
						else
						{
							areaTypeString = "Ranged";
						}
					}
					else
					{
						areaTypeString = "Ranged";
					}

					// Take out the "Ranged" and replace it with more specific terms.
					if (areaTypeString == "Ranged")
					{
						if (activeAbility is DirectAbility)
						{
							areaTypeString = "Direct";
						}
						else if (activeAbility is ProjectileAbility)
						{
							areaTypeString = "Projectile";
						}
						else if (activeAbility is AimedAbility)
						{
							areaTypeString = "Ranged";
						}
					}

					// The area shape has the last word. Cone, Burst, Beam and Chain replace the
					// label, while Circle appends " Area"; for example, Self with a Circle area
					// becomes "Self Area".
					if (activeAbility.area == AreaType.Cone)
					{
						areaTypeString = "Cone";
					}
					else if (activeAbility.area == AreaType.Circle)
					{
						areaTypeString += " Area";
					}
					else if (activeAbility.area == AreaType.Burst)
					{
						areaTypeString = "Burst";
					}
					else if (activeAbility.area == AreaType.Line || activeAbility.area == AreaType.SelfLine)
					{
						areaTypeString = "Beam";
					}
					else if (activeAbility.area == AreaType.EnemyChain)
					{
						areaTypeString = "Chain";
					}

					// Right-aligned on the second row, mirroring the resistance type written at
					// column 4 of that row.
					m_textArea.MoveCursor(new IVector2(m_textArea.size.x - areaTypeString.Length, m_textArea.size.y - 2));
					m_textArea.SetTextColor(TextArea.k_defaultTextColor);
					m_textArea.Write(areaTypeString);
				}
			}

			// Called for every ability; WriteRangeString itself writes nothing for placeholder or
			// non-active abilities.
			WriteRangeString(ability, abilitySet);

			string descriptionString = m_ability.description;

			// Only relic summon and unsummon abilities get these action-speed notes, and any other
			// energy cost appends nothing.
			if (m_ability is RelicSummonAbility || m_ability is RelicUnsummonAbility)
			{
				if (activeAbility != null && activeAbility.GetEnergyCost(user) == 0) // An energy cost of 0 is a free action.
				{
					descriptionString += " Free action.";
				}
				if (activeAbility != null && activeAbility.GetEnergyCost(user) == 500) // An energy cost of 500 is a fast action.
				{
					descriptionString += " This is a fast action: it only takes half the time most actions do.";
				}
			}
			// The description wraps from row size.y - 5, below the three header rows written
			// above.
			m_textArea.MoveCursor(new IVector2(0, m_textArea.size.y - 5));
			m_textArea.SetTextColor(TextArea.k_defaultTextColor);
			m_textArea.WriteAndWrap(descriptionString);
			
			// Cooldown data goes on row size.y - 11 only when the user has at least one cooldown
			// for this ability.
			if(ability.GetCooldownsForUser(user).Count > 0)
			{
				m_textArea.MoveCursor(new IVector2(0, m_textArea.size.y - 11));
				ability.WriteCooldownData(m_textArea, user);
			}			
		}
	}

	/// <summary>
	/// Describes a primary stat and its bonus percentage against a reference level and, when known,
	/// against an opposing character. The header and fixed description are redrawn only when the
	/// stat changes, but the bonus rows are rewritten on every call, so changes to amount show
	/// immediately. A postChangeAmount of -1 means no preview; any larger value adds a second,
	/// post-change value after a marker character.
	/// </summary>
	public void UpdateWithPrimaryStat(PrimaryStat baseStat, GameObject iconSource, Character character, int level, int amount, int postChangeAmount = -1)
	{
		// None hides the panel and clears only m_baseStat.
		if (baseStat == PrimaryStat.None)
		{
			m_baseStat = PrimaryStat.None;
			Hide();
			return;
		}

		m_timeUntilSelfHide = 0.1f;
		if (m_baseStat != baseStat)
		{
			Show();
			m_textArea.Clear();
			m_textArea.SetTextColor(TextArea.k_defaultTextColor);
			m_ability = null;
			m_baseStat = baseStat;
			m_character = null;
			m_enchantmentType = EnchantmentType.None;
			m_item = null;
			m_modifier = null;
			m_option = null;
			m_portal = null;
			m_relic = null;
			m_upgrade = null;
			m_interactable = null;
			// iconSource is dereferenced, so callers must pass one whenever the stat differs from
			// the stored one.
			m_tooltipIcon.CopyAppearance(iconSource.gameObject);
			m_textArea.MoveCursor(new IVector2(4, m_textArea.size.y - 1));
			m_textArea.Write(m_baseStat.ToString());
			m_textArea.MoveCursor(new IVector2(0, m_textArea.size.y - 3));
			// These are hardcoded, since they should not change based on context.
			switch (m_baseStat)
			{
				case PrimaryStat.Strength:
					m_textArea.WriteAndWrap("Increases the Power of physical (Slash, Impact, Pierce) attacks, and (at half of shown bonus) increases defense against damage.");
					break;
				case PrimaryStat.Magic:
					m_textArea.WriteAndWrap("Increases the Power of magical (Fire, Ice, Electricity, Body, Mind, Matter, Light, Dark) attacks and healing.");
					break;
				case PrimaryStat.Vitality:
					m_textArea.WriteAndWrap("Increases MaxHP and reduces the chance of negative status effects successfully affecting the character.");
					break;
				case PrimaryStat.Agility:
					m_textArea.WriteAndWrap("Increases accuracy and evasion, and (if bonus is positive) reduces damage and chance of suffering negative status effects from off-center attenuated attacks.");
					break;
				case PrimaryStat.Cunning:
					m_textArea.WriteAndWrap("Increases the chance your negative status effects will successfully affect enemies.");
					break;
			}
		}

		// The bonus is 25 points for each multiple of level above one, using integer arithmetic,
		// so level must be non-zero. For example, amount 12 at level 10 gives 300 / 10 - 25 = 5,
		// and an amount equal to the level gives 0.
		int levelOdds = amount * 25 / level - 25;
		// With the default -1 this still evaluates, to -1 * 25 / 10 - 25 = -27 at level 10, but it
		// is drawn only when postChangeAmount > -1.
		int postChangeLevelOdds = postChangeAmount * 25 / level - 25; // if only being used to give preview of what bonus would be after making the current change.

		Character relevantEnemyCharacter = null;
		int targetLevelOdds = 0;
		int postChangeTargetLevelOdds = 0;

		// For an Enemy-faction owner, the target is the last tooltipped Player-faction character,
		// or Demon.player if there is none. For a Player-faction owner, it is the last tooltipped
		// Enemy-faction character, if any. Other factions, or a null character, get no target row.
		if (character != null)
		{
			if (character.faction == Faction.Enemy)
			{
				if (m_lastFriendlyCharacter != null && m_lastFriendlyCharacter.faction == Faction.Player)
				{
					relevantEnemyCharacter = m_lastFriendlyCharacter;
				}
				if (relevantEnemyCharacter == null)
				{
					relevantEnemyCharacter = Demon.player;
				}
			}
			else if (character.faction == Faction.Player)
			{
				if (m_lastEnemyCharacter != null && m_lastEnemyCharacter.faction == Faction.Enemy) // Never set if you haven't tooltipped an enemy object yet this battle.
				{
					relevantEnemyCharacter = m_lastEnemyCharacter;
				}
			}

			// A target without attributes is dropped so the target row is skipped. Otherwise the
			// target's currentLevel replaces level in the same formula.
			if (relevantEnemyCharacter != null && relevantEnemyCharacter.attributes != null)
			{
				targetLevelOdds = amount * 25 / relevantEnemyCharacter.attributes.currentLevel - 25;
				postChangeTargetLevelOdds = postChangeAmount * 25 / relevantEnemyCharacter.attributes.currentLevel - 25;
			}
			else
			{
				relevantEnemyCharacter = null;
			}
		}

		m_textArea.MoveCursor(new IVector2(0, m_textArea.size.y - 9));
		m_textArea.SetTextColor(TextArea.k_defaultTextColor);
		m_textArea.Write("Bonus Vs.");

		m_textArea.MoveCursor(new IVector2(0, m_textArea.size.y - 10));
		// Only the printed label is offset by 9; the odds above are computed from level itself.
		m_textArea.Write("Level " + (level - 9) + " Target");
		// The colon sits at column 16 so it lines up with the target row, whose name is padded to
		// 16 characters.
		m_textArea.MoveCursor(new IVector2(16, m_textArea.size.y - 10));
		m_textArea.Write(": ");

		// Positive values are green with a plus sign, zero uses the default colour, and negative
		// values are red; every value below follows the same pattern.
		if (levelOdds > 0)
		{
			m_textArea.SetTextColor(new Color32(0, 255, 0, 255));
			m_textArea.Write("+" + levelOdds + "%");
		}
		else if (levelOdds == 0)
		{
			m_textArea.SetTextColor(TextArea.k_defaultTextColor);
			m_textArea.Write("" + levelOdds + "%");
		}
		else
		{
			m_textArea.SetTextColor(new Color32(255, 0, 0, 255));
			m_textArea.Write("" + levelOdds + "%");
		}

		if (postChangeAmount > -1)
		{
			m_textArea.SetTextColor(TextArea.k_highlightTextColor);
			m_textArea.Write(" " + '\u0010' + " ");
			if (postChangeLevelOdds > 0)
			{
				m_textArea.SetTextColor(new Color32(0, 255, 0, 255));
				m_textArea.Write("+" + postChangeLevelOdds + "%");
			}
			else if (postChangeLevelOdds == 0)
			{
				m_textArea.SetTextColor(TextArea.k_defaultTextColor);
				m_textArea.Write("" + postChangeLevelOdds + "%");
			}
			else
			{
				m_textArea.SetTextColor(new Color32(255, 0, 0, 255));
				m_textArea.Write("" + postChangeLevelOdds + "%");
			}
		}
		else
		{
			// These rows are redrawn on every call without clearing, so blank padding overwrites
			// leftovers from a longer earlier value.
			m_textArea.Write("       ");
		}

		m_textArea.Write("       ");

		if (relevantEnemyCharacter != null)
		{
			// The target's name colour follows its faction: reddish for Enemy, greenish for
			// Player, and otherwise whatever colour was last set.
			m_textArea.MoveCursor(new IVector2(0, m_textArea.size.y - 11));
			if (relevantEnemyCharacter.faction == Faction.Enemy)
			{
				m_textArea.SetTextColor(new Color32(255, 64, 64, 255)); // Leaning hostile
			}
			else if (relevantEnemyCharacter.faction == Faction.Player)
			{
				m_textArea.SetTextColor(new Color32(64, 255, 64, 255));
			}
			m_textArea.Write(GrammarUtility.Capitalize(relevantEnemyCharacter.messageName).PadRight(16));
			m_textArea.SetTextColor(TextArea.k_defaultTextColor);
			m_textArea.Write(": ");

			if (targetLevelOdds > 0) // Better than the target (a stat's bonus equal to your own current level is 0%)
			{
				m_textArea.SetTextColor(new Color32(0, 255, 0, 255));
				m_textArea.Write("+" + targetLevelOdds + "%");
			}
			else if (targetLevelOdds == 0)
			{
				m_textArea.SetTextColor(TextArea.k_defaultTextColor);
				m_textArea.Write("" + targetLevelOdds + "%");
			}
			else
			{
				m_textArea.SetTextColor(new Color32(255, 0, 0, 255));
				m_textArea.Write("" + targetLevelOdds + "%");
			}

			if (postChangeAmount > -1)
			{
				m_textArea.SetTextColor(TextArea.k_highlightTextColor);
				m_textArea.Write(" " + '\u0010' + " ");
				if (postChangeTargetLevelOdds > 0)
				{
					m_textArea.SetTextColor(new Color32(0, 255, 0, 255));
					m_textArea.Write("+" + postChangeTargetLevelOdds + "%");
				}
				else if (postChangeTargetLevelOdds == 0)
				{
					m_textArea.SetTextColor(TextArea.k_defaultTextColor);
					m_textArea.Write("" + postChangeTargetLevelOdds + "%");
				}
				else
				{
					m_textArea.SetTextColor(new Color32(255, 0, 0, 255));
					m_textArea.Write("" + postChangeTargetLevelOdds + "%");
				}
			}
			else
			{
				m_textArea.Write("       ");
			}
			m_textArea.Write("       ");
		}
	}

	/// <summary>
	/// On a change of character, draws the name, party slot, level, rank tag, resistances and the
	/// New! marker, and records the character as the last friendly or enemy one. HP, SP,
	/// enchantment and brand info are rewritten on every call so live values stay current.
	/// </summary>
	public void UpdateWithCharacter(Character character)
	{
		// A null character clears m_character without hiding the panel or resetting the timer.
		if (character == null)
		{
			m_character = null;
			return;
		}

		m_timeUntilSelfHide = 0.1f;
		if (m_character != character)
		{
			Show();
			m_textArea.Clear();
			m_textArea.SetTextColor(TextArea.k_defaultTextColor);
			m_ability = null;
			m_baseStat = PrimaryStat.None;
			m_character = character;
			m_enchantmentType = EnchantmentType.None;
			m_item = null;
			m_modifier = null;
			m_option = null;
			m_portal = null;
			m_relic = null;
			m_upgrade = null;
			m_interactable = null;
			if (m_character.faction == Faction.Player)
			{
				m_lastFriendlyCharacter = m_character;
			}
			else if (m_character.faction == Faction.Enemy)
			{
				m_lastEnemyCharacter = m_character;
			}
			m_tooltipIcon.CopyAppearance(m_character.gameObject, false, true);
			m_textArea.MoveCursor(new IVector2(4, m_textArea.size.y - 1));
			m_textArea.Write(m_character.fullName);

			if (m_character.aiController != null)
			{
				Player player = m_character.aiController.leader as Player;
				if (player != null && player.ActiveContains(m_character))
				{
					// Slots are 1-based because the count increments before the comparison; the
					// third entry in player.actives shows 3. ActiveContains has already ensured
					// the loop finds the character.
					int partyPosition = 0;
					foreach (Character active in player.actives)
					{
						partyPosition++;
						if (active == m_character)
						{
							break;
						}
					}
					m_textArea.MoveCursor(new IVector2(1, m_textArea.size.y - 3));
					m_textArea.SetTextColor(TextArea.k_highlightTextColor);
					m_textArea.Write("" + partyPosition);
				}
			}

			if (m_character.attributes != null)
			{
				// Right-aligned on the title row, the same way as the ability kind label.
				string text = "Lv." + m_character.attributes.displayLevel;
				m_textArea.MoveCursor(new IVector2(m_textArea.size.x - text.Length, m_textArea.size.y - 1));
				m_textArea.SetTextColor(TextArea.k_defaultTextColor);
				m_textArea.Write(text);
			}

			m_textArea.MoveCursor(new IVector2(0, m_textArea.size.y - 11));
			m_character.WriteRankTag(m_textArea);

			if (m_character.resistances != null)
			{
				m_textArea.MoveCursor(new IVector2(0, m_textArea.size.y - 5));
				m_character.resistances.WriteResistanceData(m_textArea);
			}

			// Show if the character is new to the player before capture
			if (m_character.captureable != null && !DemonReference.IsInActiveCodex(m_character))
			{
				// New! shares row size.y - 11 with the rank tag, at its right end, and appears
				// only for capturable characters not yet in the active codex.
				m_textArea.MoveCursor(new IVector2(m_textArea.size.x - 4, m_textArea.size.y - 11));
				m_textArea.SetTextColor(TextArea.k_highlightTextColor);
				m_textArea.Write("New!");
			}
		}

		// Runs on every call, even for an unchanged character; the early return above guarantees
		// m_character is non-null here.
		if (m_character.damageable != null)
		{
			m_textArea.MoveCursor(new IVector2(4, m_textArea.size.y - 2));
			m_textArea.SetTextColor(TextArea.k_defaultTextColor);
			m_textArea.Write("HP: ");
			m_character.damageable.WriteHealthTotal(m_textArea, false);
			m_textArea.SetTextColor(TextArea.k_defaultTextColor);
		}

		if (m_character.abilitySet != null)
		{
			m_textArea.MoveCursor(new IVector2(4, m_textArea.size.y - 3));
			m_textArea.Write("SP: ");
			// PadLeft(3) keeps the slash in a fixed column for values up to three digits, as in
			// "SP:  45 / 120".
			m_textArea.Write(m_character.abilitySet.stamina.ToString().PadLeft(3));
			m_textArea.Write(" / ");
			m_textArea.Write(m_character.abilitySet.maximumStamina.ToString().PadLeft(3));
		}

		if (m_character.enchantable != null)
		{
			m_textArea.MoveCursor(new IVector2(24, m_textArea.size.y - 2));
			Enchantable.WriteEnchantmentTag(m_textArea, m_character.enchantable.displayedEnchantment, false);
		}

		if (m_character.brandable != null && m_brandTooltip != null)
		{
			// Skipped when the character has no brandable component or when Awake found no
			// BrandTooltip.
			m_brandTooltip.UpdateWithBrand(m_character.brandable.brand, m_character);
		}
	}

	/// <summary>
	/// The first call for a type draws the name, resistance type and description. Later calls with
	/// the same type take the else branch and write only the duration row, so the duration appears
	/// from the second consecutive call onward.
	/// </summary>
	public void UpdateWithEnchantmentType(EnchantmentType type, Icon sourceIcon, int duration)
	{
		if (type == EnchantmentType.None)
		{
			m_enchantmentType = EnchantmentType.None;
			Hide();
			return;
		}

		m_timeUntilSelfHide = 0.1f;
		if (m_enchantmentType != type)
		{
			Show();
			m_textArea.Clear();
			m_textArea.SetTextColor(TextArea.k_defaultTextColor);
			m_ability = null;
			m_baseStat = PrimaryStat.None;
			m_character = null;
			m_enchantmentType = type;
			m_item = null;
			m_modifier = null;
			m_option = null;
			m_portal = null;
			m_relic = null;
			m_upgrade = null;
			m_interactable = null;
			m_tooltipIcon.ForceCopyAppearance(sourceIcon.gameObject);
			m_textArea.MoveCursor(new IVector2(4, m_textArea.size.y - 1));
			m_textArea.Write(GrammarUtility.Capitalize(Enchantable.k_enchantmentTags[(int)m_enchantmentType]));

			m_textArea.MoveCursor(new IVector2(4, m_textArea.size.y - 2));
			// The enchantment type indexes k_enchantmentResistanceTypes, and that result in turn
			// indexes the colour table.
			m_textArea.SetTextColor(Resistances.k_resistanceTypeColors[(int)Enchantable.k_enchantmentResistanceTypes[(int)m_enchantmentType]]);
			m_textArea.Write(Enchantable.k_enchantmentResistanceTypes[(int)m_enchantmentType].ToString());

			m_textArea.MoveCursor(new IVector2(0, m_textArea.size.y - 5));
			m_textArea.SetTextColor(TextArea.k_defaultTextColor);
			m_textArea.WriteAndWrap(StatusDescriptions.GetStatusDescription(m_enchantmentType));
		}
		else
		{
			m_textArea.MoveCursor(new IVector2(0, m_textArea.size.y - 11));
			m_textArea.SetTextColor(TextArea.k_highlightTextColor);
			m_textArea.Write("Duration: ");
			m_textArea.SetTextColor(TextArea.k_defaultTextColor);
			// Duration is divided by ten to give turns. A value of 1 on an enchantment that ends
			// at turn start reads Ending Soon, another positive value such as 25 reads "2.5
			// turn(s)", and zero or below reads Indefinite. The trailing spaces overwrite longer
			// earlier text.
			if (duration == 1 && Enchantable.k_endOnTurnStartEnchantments.Contains(m_enchantmentType))
			{
				m_textArea.WriteAndWrap("Ending Soon    ");
			}
			else if (duration > 0)
			{
				m_textArea.Write((duration / 10f).ToString());
				m_textArea.Write(" turn(s)  ");
			}
			else
			{
				m_textArea.WriteAndWrap("Indefinite     ");
			}
		}
	}

	/// <summary>
	/// brandHolder is used only when the item is a Brand and is handed to its WriteToTextArea.
	/// Consumables with an on-use ability also show that ability's resistance type and range strip.
	/// </summary>
	public void UpdateWithItem(Item item, Character brandHolder = null)
	{
		if (item == null)
		{
			m_item = null;
			Hide();
			return;
		}

		m_timeUntilSelfHide = 0.1f;
		if (m_item != item)
		{
			Show();
			m_textArea.Clear();
			m_textArea.SetTextColor(TextArea.k_defaultTextColor);
			m_ability = null;
			m_baseStat = PrimaryStat.None;
			m_character = null;
			m_enchantmentType = EnchantmentType.None;
			m_item = item;
			m_portal = null;
			m_modifier = null;
			m_option = null;
			m_relic = null;
			m_upgrade = null;
			m_interactable = null;
			m_tooltipIcon.CopyAppearance(m_item.gameObject);
			m_textArea.MoveCursor(new IVector2(4, m_textArea.size.y - 1));
			m_textArea.Write(GrammarUtility.Capitalize(m_item.messageName));

			Consumable consumable = m_item as Consumable;
			if (consumable != null && consumable.onUseAbility != null)
			{
				m_textArea.MoveCursor(new IVector2(4, m_textArea.size.y - 2));
				m_textArea.SetTextColor(Resistances.k_resistanceTypeColors[(int)consumable.onUseAbility.resistanceType]);
				m_textArea.Write(consumable.onUseAbility.resistanceType.ToString());
				// Passing no ability set makes the range strip use GetMaxRangeForUser(null).
				WriteRangeString(consumable.onUseAbility, null);
			}

			Brand brand = m_item as Brand;
			if (brand != null)
			{
				m_textArea.MoveCursor(new IVector2(0, m_textArea.size.y - 5));
				m_textArea.SetTextColor(TextArea.k_defaultTextColor);
				brand.WriteToTextArea(m_textArea, brandHolder);

				string text = "Lv." + brand.displayLevel;
				m_textArea.MoveCursor(new IVector2(m_textArea.size.x - text.Length, m_textArea.size.y - 1));
				m_textArea.SetTextColor(TextArea.k_defaultTextColor);
				m_textArea.Write(text);
			}
			else
			{
				m_textArea.MoveCursor(new IVector2(0, m_textArea.size.y - 5));
				m_textArea.SetTextColor(TextArea.k_defaultTextColor);
				m_textArea.WriteAndWrap(m_item.description);
			}
		}
	}

	/// <summary>
	/// The AbilitySelectRequest is found on the first call and cached. It is read when a new
	/// modifier is drawn, so one must exist in the scene by then.
	/// </summary>
	public void UpdateWithModifier(CharacterModifier modifier)
	{
		// If we don't already have a request set up, find one.
		if (m_abilitySelectRequest == null)
		{
			m_abilitySelectRequest = GameObject.FindObjectOfType(typeof(AbilitySelectRequest)) as AbilitySelectRequest;
		}

		if (modifier == null)
		{
			m_modifier = null;
			Hide();
			return;
		}

		m_timeUntilSelfHide = 0.1f;
		if (m_modifier != modifier)
		{
			Show();
			m_textArea.Clear();
			m_textArea.SetTextColor(TextArea.k_defaultTextColor);
			m_ability = null;
			m_baseStat = PrimaryStat.None;
			m_character = null;
			m_enchantmentType = EnchantmentType.None;
			m_item = null;
			m_modifier = modifier;
			m_option = null;
			m_portal = null;
			m_relic = null;
			m_upgrade = null;
			m_interactable = null;
			m_tooltipIcon.CopyAppearance(m_modifier.gameObject);
			m_textArea.MoveCursor(new IVector2(4, m_textArea.size.y - 1));
			m_textArea.SetTextColor(m_modifier.tooltipTitleColor);
			m_textArea.Write(m_modifier.name);
			m_textArea.MoveCursor(new IVector2(0, m_textArea.size.y - 3));
			m_textArea.SetTextColor(TextArea.k_defaultTextColor);
			m_textArea.WriteAndWrap(m_modifier.tooltipText);

			// Add a message telling the user they can view possible abilities.
			if (!m_abilitySelectRequest.inUse)
			{
				m_textArea.MoveCursor(new IVector2(0, m_textArea.size.y - 10));
				m_textArea.SetTextColor(TextArea.k_highlightTextColor);
				m_textArea.WriteAndWrap("Right-click to view possible bonus abilities.");
			}
		}
	}

	public void UpdateWithOption(Option option)
	{
		if (option == null)
		{
			m_option = null;
			Hide();
			return;
		}

		m_timeUntilSelfHide = 0.1f;
		if (m_option != option)
		{
			Show();
			m_textArea.Clear();
			m_textArea.SetTextColor(TextArea.k_defaultTextColor);
			m_ability = null;
			m_baseStat = PrimaryStat.None;
			m_character = null;
			m_enchantmentType = EnchantmentType.None;
			m_item = null;
			m_modifier = null;
			m_option = option;
			m_portal = null;
			m_relic = null;
			m_upgrade = null;
			m_interactable = null;
			// Options have no icon, so the icon Show just enabled is hidden again, and the
			// description starts at column 0 of the title row.
			m_tooltipIcon.Hide();
			m_textArea.MoveCursor(new IVector2(0, m_textArea.size.y - 1));
			m_textArea.WriteAndWrap(m_option.tooltipDescription);
		}
	}

	public void UpdateWithPortal(Portal portal)
	{
		if (portal == null)
		{
			m_portal = null;
			Hide();
			return;
		}

		m_timeUntilSelfHide = 0.1f;
		if (m_portal != portal)
		{
			Show();
			m_textArea.Clear();
			m_textArea.SetTextColor(TextArea.k_defaultTextColor);
			m_ability = null;
			m_baseStat = PrimaryStat.None;
			m_character = null;
			m_enchantmentType = EnchantmentType.None;
			m_item = null;
			m_modifier = null;
			m_option = null;
			m_portal = portal;
			m_relic = null;
			m_upgrade = null;
			m_interactable = null;
			// A portal gets its name on the title row and its wrapped description from row size.y
			// - 3.
			m_tooltipIcon.CopyAppearance(m_portal.gameObject);
			m_textArea.MoveCursor(new IVector2(4, m_textArea.size.y - 1));
			m_textArea.Write(GrammarUtility.Capitalize(m_portal.messageName));
			m_textArea.MoveCursor(new IVector2(0, m_textArea.size.y - 3));
			m_textArea.WriteAndWrap(m_portal.description);
		}
	}

	public void UpdateWithRelic(Relic relic)
	{
		if (relic == null)
		{
			m_relic = null;
			Hide();
			return;
		}

		m_timeUntilSelfHide = 0.1f;
		if (m_relic != relic)
		{
			Show();
			m_textArea.Clear();
			m_textArea.SetTextColor(TextArea.k_defaultTextColor);
			m_ability = null;
			m_baseStat = PrimaryStat.None;
			m_character = null;
			m_enchantmentType = EnchantmentType.None;
			m_item = null;
			m_modifier = null;
			m_option = null;
			m_portal = null;
			m_relic = relic;
			m_upgrade = null;
			m_interactable = null;
			// The icon is copied from the relic's playerObject rather than from the relic itself.
			m_tooltipIcon.CopyAppearance(m_relic.playerObject.gameObject);
			m_textArea.MoveCursor(new IVector2(4, m_textArea.size.y - 1));
			m_textArea.Write(GrammarUtility.Capitalize(m_relic.name));
			m_textArea.MoveCursor(new IVector2(0, m_textArea.size.y - 3));
			m_textArea.WriteAndWrap(m_relic.tooltipDescription);
		}
	}

	public void UpdateWithUpgrade(Upgrade upgrade)
	{
		if (upgrade == null)
		{
			m_upgrade = null;
			Hide();
			return;
		}

		m_timeUntilSelfHide = 0.1f;
		if (m_upgrade != upgrade)
		{
			Show();
			m_textArea.Clear();
			m_textArea.SetTextColor(TextArea.k_defaultTextColor);
			m_ability = null;
			m_baseStat = PrimaryStat.None;
			m_character = null;
			m_enchantmentType = EnchantmentType.None;
			m_item = null;
			m_modifier = null;
			m_option = null;
			m_portal = null;
			m_relic = null;
			m_upgrade = upgrade;
			m_interactable = null;
			m_tooltipIcon.CopyAppearance(m_upgrade.gameObject);
			m_textArea.MoveCursor(new IVector2(4, m_textArea.size.y - 1));
			m_textArea.Write(GrammarUtility.Capitalize(m_upgrade.name));
			// An upgrade's description starts one row lower than a portal's or relic's, at size.y
			// - 4.
			m_textArea.MoveCursor(new IVector2(0, m_textArea.size.y - 4));
			m_textArea.WriteAndWrap(m_upgrade.description);
		}
	}

	public void UpdateWithInteractable(Interactable interactable)
	{
		if (interactable == null)
		{
			m_interactable = null;
			Hide();
			return;
		}

		m_timeUntilSelfHide = 0.1f;
		if (m_interactable != interactable)
		{
			Show();
			m_textArea.Clear();
			m_textArea.SetTextColor(TextArea.k_defaultTextColor);
			m_ability = null;
			m_baseStat = PrimaryStat.None;
			m_character = null;
			m_enchantmentType = EnchantmentType.None;
			m_item = null;
			m_modifier = null;
			m_option = null;
			m_portal = null;
			m_relic = null;
			m_upgrade = null;
			m_interactable = interactable;
			m_tooltipIcon.CopyAppearance(m_interactable.gameObject);
			
			m_textArea.MoveCursor(new IVector2(4, m_textArea.size.y - 1));
			// When knownDanger is set, the title is drawn red and dangerMessage is appended in
			// red.
			if (m_interactable.knownDanger) // Let's display the red flag if it's something dangerous like a trap or self-destructing thingy.
			{
				m_textArea.SetTextColor(new Color32 (255, 0, 0, 255));
			}
			else
			{
				m_textArea.SetTextColor(TextArea.k_defaultTextColor);
			}
			m_textArea.Write(GrammarUtility.Capitalize(m_interactable.messageName));

			m_textArea.MoveCursor(new IVector2(0, m_textArea.size.y - 3));
			m_textArea.SetTextColor(TextArea.k_defaultTextColor);
			m_textArea.WriteAndWrap(m_interactable.description);
			if (m_interactable.knownDanger) // And add a paragraph for the warning explanation too.
			{
				m_textArea.SetTextColor(new Color32 (255, 0, 0, 255));
				// There is no cursor move here, so dangerMessage continues from where the
				// description's wrapping left the cursor.
				m_textArea.WriteAndWrap(m_interactable.dangerMessage);
			}
		}
	}

	/// <summary>
	/// Draws "Range: " on row size.y - 3, then a strip of one origin cell followed by cells for
	/// distances 1 to 8. Melee (min and max 1) gives "@&gt;.......", and min 2 with max 4 gives
	/// "@.&lt;-&gt;....". Ranges beyond 8 have no end marker; min 2 with max 10 fills every cell
	/// from 3 to 8 with "-".
	/// </summary>
	protected void WriteRangeString(Ability ability, AbilitySet abilitySet)
	{
		ActiveAbility activeAbility = ability as ActiveAbility;
		if (activeAbility != null && !(ability is PlaceholderAbility))
		{
			m_textArea.MoveCursor(new IVector2(4, m_textArea.size.y - 3));
			m_textArea.SetTextColor(TextArea.k_defaultTextColor);
			m_textArea.Write("Range: ");
			Entity entity = null;
			if (abilitySet != null)
			{
				entity = abilitySet.entity;
			}
			int minRange = activeAbility.minRange;
			int maxRange = activeAbility.GetMaxRangeForUser(entity);
			// SelfLine starts at the user, so its min range is forced to 0 and the strip starts
			// with the origin marker character.
			if (activeAbility.area == AreaType.SelfLine)
			{
				minRange = 0;
			}
			// A Circle with zero cast range is centred on the user, so its area extent is drawn
			// instead. areaMinimum 0 with areaMaximum 2 gives the origin marker followed by
			// "->......".
			if (minRange == 0 && maxRange == 0 && activeAbility.area == AreaType.Circle) // as befitting a self-centered circle.
			{
				minRange = activeAbility.areaMinimum;
				maxRange = activeAbility.areaMaximum;
			}

			// Only a zero-range ability that is not a self-centred Circle reaches this, and it
			// gets a star plus seven greyed cells.
			if (minRange == 0 && maxRange == 0) // Self-only.
			{
				m_textArea.SetTextColor(TextArea.k_highlightTextColor);
				m_textArea.Write("*");
				m_textArea.SetTextColor(TextArea.k_disabledTextColor);
				m_textArea.Write(".......");
			}
			else
			{
				if (minRange == 0)
				{
					m_textArea.SetTextColor(TextArea.k_highlightTextColor);
					m_textArea.Write('\u000F'); // This signifies the area is centered on you, either via SelfLine or Circle with minimum of 0.
				}
				else
				{
					m_textArea.SetTextColor(TextArea.k_defaultTextColor);
					m_textArea.Write("@");
				}
				for (int i = 1; i <= 8; i++)
				{
					if (i == minRange && i == maxRange)
					{
						if (i == 1) // Line of one (melee)
						{
							m_textArea.SetTextColor(TextArea.k_highlightTextColor);
							m_textArea.Write(">");
						}
						else // Star of one (other)
						{
							m_textArea.SetTextColor(TextArea.k_highlightTextColor);
							m_textArea.Write("x");
						}
					}
					else if (i == minRange)
					{
						// A min of 1 with a larger max begins with "-" instead of "<". For
						// example, min 1 with max 3 gives "@-->.....".
						if (i == 1) // Start of line of more than one
						{
							m_textArea.SetTextColor(TextArea.k_highlightTextColor);
							m_textArea.Write("-");
						}
						else // Start of range of more than one
						{
							m_textArea.SetTextColor(TextArea.k_highlightTextColor);
							m_textArea.Write("<");
						}
					}
					else if (i == maxRange) // End of range
					{
						m_textArea.SetTextColor(TextArea.k_highlightTextColor);
						m_textArea.Write(">");
					}
					else if (i > minRange && i < maxRange)
					{
						m_textArea.SetTextColor(TextArea.k_highlightTextColor);
						m_textArea.Write("-");
					}
					else
					{
						m_textArea.SetTextColor(TextArea.k_disabledTextColor);
						m_textArea.Write(".");
					}
				}
			}
			// Resets the colour so text written after the strip starts from the default.
			m_textArea.SetTextColor(TextArea.k_defaultTextColor);
		}
	}
}
