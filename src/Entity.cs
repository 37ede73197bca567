/*
 * Base behaviour for every dungeon object. Awake caches the optional sibling components, and the
 * component properties fall back to a live GetComponent until then. Spawning adds an entity only
 * if its uniqueness check passes. LoadFromXmlNode hands each child element to the matching
 * component. Relink passes an int-to-Entity map on to the components that take one. SaveToXmlNode
 * writes attributes, position and every EntityComponent. Danger, health and visibility helpers
 * read whichever components are present and treat a missing one as absent data.
 */
using System.Collections.Generic;
using System.Xml;
using UnityEngine;

public abstract class Entity : MonoBehaviour, ISpawnable {
	#region ISpawnable
	/// <summary>
	/// Adds this entity to the caller's list only when IsValidToSpawn passes for the named level;
	/// otherwise the list is left as it was.
	/// </summary>
	public void GetSpawnResult( LinkedList<Entity> result, string levelName ) {
		if ( IsValidToSpawn( levelName ) ) {
			result.AddLast( this );
		}
	}
	#endregion
	
	#region Fields
	/// <summary>
	/// When set, uniqueTag is non-empty and spawning asks DungeonManager whether that tag is still
	/// available.
	/// </summary>
	[SerializeField] protected bool m_unique;
	
	/// <summary>
	/// Stays false until Awake has filled the cache fields below; each component property reads it
	/// to choose between the cache and a live lookup.
	/// </summary>
	private bool m_awake;
	
	private AbilitySet m_abilitySet;
	private Actor m_actor;
	private AiController m_AiController;
	private Attributes m_attributes;
	private Brandable m_brandable;
	private Captureable m_captureable;
	private Damageable m_damageable;
	private Enchantable m_enchantable;
	private Inventory m_inventory;
	private Personality m_personality;
	private PlayerController m_playerController;
	private Resistances m_resistances;
	private SightTracker m_sightTracker;
	
	[SerializeField] protected string m_properName = string.Empty;
	/// <summary>
	/// Assign through the position property instead of this field so the transform is moved to
	/// match.
	/// </summary>
	protected IVector2 m_position = new IVector2();
	#endregion
	
	#region Delegate Implementations
	#region Awake
	/// <summary>
	/// The flag is set only after every field is cached, so no property reads a field before it is
	/// filled.
	/// </summary>
	protected void Awake() {
		m_abilitySet = GetComponent<AbilitySet>();
		m_actor = GetComponent<Actor>();
		m_AiController = GetComponent<AiController>();
		m_attributes = GetComponent<Attributes>();
		m_brandable = GetComponent<Brandable>();
		m_captureable = GetComponent<Captureable>();
		m_damageable = GetComponent<Damageable>();
		m_enchantable = GetComponent<Enchantable>();
		m_inventory = GetComponent<Inventory>();
		m_personality = GetComponent<Personality>();
		m_playerController = GetComponent<PlayerController>();
		m_resistances = GetComponent<Resistances>();
		m_sightTracker = GetComponent<SightTracker>();
		
		m_awake = true;
	}
	#endregion
	#endregion
	
	#region Properties
	public abstract bool collision { get; }
	public abstract string description { get; }
	protected abstract float drawHeight { get; }
	public AbilitySet abilitySet { get { return m_awake ? m_abilitySet : GetComponent<AbilitySet>(); } }
	public Actor actor { get { return m_awake ? m_actor : GetComponent<Actor>(); } }
	public AiController aiController { get { return m_awake ? m_AiController : GetComponent<AiController>(); } }
	public Attributes attributes { get { return m_awake ? m_attributes : GetComponent<Attributes>(); } }
	public Brandable brandable { get { return m_awake ? m_brandable : GetComponent<Brandable>(); } }
	public Captureable captureable { get { return m_awake ? m_captureable : GetComponent<Captureable>(); } }
	public Damageable damageable { get { return m_awake ? m_damageable : GetComponent<Damageable>(); } }
	public Enchantable enchantable { get { return m_awake ? m_enchantable : GetComponent<Enchantable>(); } }
	public virtual Faction faction { get { return Faction.NonCombatant; } set { } }
	public virtual Gender gender { get { return Gender.Neuter; } }
	/// <summary>
	/// Hero rank is enough on its own; otherwise a Heroism enchantment counts, and no Enchantable
	/// means false.
	/// </summary>
	public virtual bool heroic { get { return ( rank == CharacterRank.Hero || ( enchantable != null && enchantable.HasEnchantment( EnchantmentType.Heroism ) ) ); } }
	public Inventory inventory { get { return m_awake ? m_inventory : GetComponent<Inventory>(); } }
	/// <summary>
	/// With no proper name, an object named "Goblin(Clone)" yields "goblin".
	/// </summary>
	public virtual string messageName { get { return ( properName == string.Empty ) ? name.Replace( "(Clone)", string.Empty ).ToLower() : properName; } }
	public Personality personality { get { return m_awake ? m_personality : GetComponent<Personality>(); } }
	public PlayerController playerController { get { return m_awake ? m_playerController : GetComponent<PlayerController>(); } }
	public IVector2 position { get { return m_position; } set { m_position = value; ResetWorldPosition(); } }
	public virtual string properName { get { return m_properName; } set { m_properName = value; } }
	public virtual CharacterRank rank { get { return CharacterRank.Normal; } }
	public Resistances resistances { get { return m_awake ? m_resistances : GetComponent<Resistances>(); } }
	public SightTracker sightTracker { get { return m_awake ? m_sightTracker : GetComponent<SightTracker>(); } }
	public abstract bool solid { get; }
	/// <summary>
	/// The base getter is fixed at -1 and the setter discards its value, so SaveToXmlNode writes no
	/// uid unless a subclass stores one.
	/// </summary>
	public virtual int uid { get { return -1; } set { } }
	public bool unique { get { return m_unique; } }
	/// <summary>
	/// An object "Orc(Clone)" of a class Monster outside any namespace gives "Monster_orc";
	/// non-unique entities give the empty string.
	/// </summary>
	public string uniqueTag { get { return unique ? GetType().ToString() + "_" + name.Replace( "(Clone)", string.Empty ).ToLower() : string.Empty; } }
	#endregion
	
	/// <summary>
	/// Requires a damaging enchantment, then compares health to maximumHealth × regeneration rate ×
	/// -4.5 / 10000. Example: maximum 200 and rate -50 give 45000 / 10000 = 4.5, so health 4 is
	/// critical. A positive rate makes the threshold negative.
	/// </summary>
	public bool InCriticalDanger() {
		if ( enchantable != null && enchantable.AnyDamagingEnchantment() ) {
			if ( damageable != null && damageable.health <= ( ( damageable.maximumHealth * damageable.GetCurrentRegenerationRate() * -4.5f ) / 10000f ) ) {
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// 40 percent of base health counts as danger and 41 does not; an entity without a Damageable
	/// is never in danger.
	/// </summary>
	public bool InDanger() {
		if ( damageable != null &&  damageable.basePercentHealth <= 40 ) {
			return true;
		}
		return false;
	}

	public bool IsAlive() {
		if ( damageable == null || damageable.health <= 0 ) {
			return false;
		}
		return true;
	}

	/// <summary>
	/// Each step is skipped when its component is missing.
	/// </summary>
	public void FullyHeal() {
		if ( enchantable != null && enchantable.AnyBadEnchantment() ) {
			enchantable.RemoveAllBadEnchantments();
		}
		if ( damageable != null ) {
			// Runs before Heal so the maximumHealth read on the next line already reflects the
			// adjusted modifier.
			damageable.AdjustMaximumHealthModifier( null, int.MaxValue, false, true );
			damageable.Heal( damageable.maximumHealth, true );
		}
		if ( abilitySet != null ) {
			abilitySet.AddStamina( abilitySet.maximumStamina, true );
			abilitySet.ZeroOutCooldowns();
		}
	}

	/// <summary>
	/// Checks what FullyHeal restores except cooldowns; the flags let callers ignore stamina or a
	/// negative maximumHealthModifier.
	/// </summary>
	public bool FullyHealed( bool ignoreStamina = false, bool ignoreMaximumHealthLoss = false ) {
		if ( enchantable != null && enchantable.AnyBadEnchantment() ) {
			return false;
		}
		// Unity's bool conversion is false when there is no Damageable, which skips both health
		// checks.
		if ( damageable ) {
			if ( !damageable.fullHealth || ( !ignoreMaximumHealthLoss && damageable.maximumHealthModifier < 0 ) ) {
				return false;
			}
		}
		if ( !ignoreStamina && abilitySet != null && abilitySet.stamina != abilitySet.maximumStamina ) {
			return false;
		}
		return true;
	}

	/// <summary>
	/// Both factions index k_reactionMatrix directly, so each must cast to 0, 1 or 2, or the lookup
	/// throws IndexOutOfRangeException.
	/// </summary>
	public Reaction GetReaction( Entity target ) {
		return k_reactionMatrix[( int )faction, ( int )target.faction];
	}

	#region ISpawnable
	/// <summary>
	/// Requests a uid first, then initializes each present component, and finally calls the faction
	/// indicator hook.
	/// </summary>
	public virtual void Initialize() {
		DungeonManager.RequestUid( this );
		if ( abilitySet != null ) {
			abilitySet.Initialize();
		}
		if ( attributes != null ) {
			attributes.Initialize();
		}
		if ( brandable != null ) {
			brandable.Initialize();
		}
		if ( damageable != null ) {
			damageable.Initialize();
		}
		if ( inventory != null ) {
			inventory.Initialize();
		}
		if ( resistances != null ) {
			resistances.Initialize();
		}
		UpdateFactionIndicator();
	}
	#endregion

	public bool IsValidToSpawn( string levelName ) {
		return ( !unique || DungeonManager.IsUniqueAvailable( uniqueTag, levelName ) );
	}

	#region ISpawnable
	/// <summary>
	/// Child elements with no case here, or whose component is absent, are skipped.
	/// </summary>
	public virtual void LoadFromXmlNode( XmlNode node ) {
		foreach ( XmlNode childNode in node.ChildNodes ) {
			switch ( childNode.Name ) {
				case "AbilitySet":
					if ( abilitySet != null ) {
						abilitySet.LoadFromXmlNode( childNode );
					}
					break;
				case "Actor":
					if ( actor != null ) {
						actor.LoadFromXmlNode( childNode );
					}
					break;
				case "AiController":
					if ( aiController != null ) {
						aiController.LoadFromXmlNode( childNode );
					}
					break;
				case "Attributes":
					if ( attributes != null ) {
						attributes.LoadFromXmlNode( childNode );
					}
					break;
				case "Brandable":
					if ( brandable != null ) {
						brandable.LoadFromXmlNode( childNode );
					}
					break;
				case "Captureable":
					if ( captureable != null ) {
						captureable.LoadFromXmlNode( childNode );
					}
					break;
				case "Damageable":
					if ( damageable != null ) {
						damageable.LoadFromXmlNode( childNode );
					}
					break;
				case "Enchantable":
					if ( enchantable != null ) {
						enchantable.LoadFromXmlNode( childNode );
					}
					break;
				case "Inventory":
					if ( inventory != null ) {
						inventory.LoadFromXmlNode( childNode );
					}
					break;
				case "Personality":
					if ( personality != null ) {
						personality.LoadFromXmlNode( childNode );
					}
					break;
				case "PlayerController":
					if ( playerController != null ) {
						playerController.LoadFromXmlNode( childNode );
					}
					break;
				case "Resistances":
					if ( resistances != null ) {
						resistances.LoadFromXmlNode( childNode );
					}
					break;
			}
		}
		if ( node.Attributes[ "uid" ] != null ) {
			// Convert.ToInt32 throws FormatException on a non-integer value; the virtual uid
			// setter decides whether the value is kept.
			this.uid = System.Convert.ToInt32( node.Attributes[ "uid" ].Value );
		}
		if ( node.Attributes[ "properName" ] != null ) {
			// Written to the field directly, so an override of the properName setter is not run.
			m_properName = node.Attributes[ "properName" ].Value;
		}
	}
	#endregion
	
	#region ISpawnable
	public virtual void Relink( Dictionary<int, Entity> linkData ) {
		if ( aiController != null ) {
			aiController.Relink( linkData );
		}
		if ( brandable != null ) {
			brandable.Relink( linkData );
		}
		if ( captureable != null ) {
			captureable.Relink( linkData );
		}
		if ( enchantable != null ) {
			enchantable.Relink( linkData );
		}
		if ( inventory != null ) {
			inventory.Relink( linkData );
		}
	}
	#endregion
	
	#region ISpawnable
	public void ResetWorldPosition() {
		// Grid x and y become world x and y; z comes from drawHeight, which each subclass sets.
		Vector3 newPosition = new Vector3( m_position.x, m_position.y, drawHeight );
		transform.position = newPosition;
	}
	#endregion
	
	#region ISpawnable
	/// <summary>
	/// Children follow the position node in GetComponents order; properName and uid attributes are
	/// written only when they are not at their empty or -1 defaults.
	/// </summary>
	public virtual XmlNode SaveToXmlNode( XmlDocument document ) {
		XmlNode thisNode = document.CreateElement( "Entity" );
		
		if ( m_properName != string.Empty ) {
			XmlUtility.AddAttribute( thisNode, "properName", m_properName );
		}
		
		if ( uid != -1 ) {
			XmlUtility.AddAttribute( thisNode, "uid", uid.ToString() );
		}
		
		thisNode.AppendChild( position.SaveToXmlNode( document, "position" ) );
		
		foreach ( EntityComponent entityComponent in GetComponents<EntityComponent>() ) {
			thisNode.AppendChild( entityComponent.SaveToXmlNode( document ) );
		}
		
		return thisNode;
	}
	#endregion
	
	/// <summary>
	/// OutOfSight and Remembered both hide this object and its direct children, while InSight shows
	/// them. A Renderer on this GameObject is required; children without one are skipped.
	/// </summary>
	public virtual void SetVisibilityLevel( VisibilityLevel visibilityLevel ) {
		switch ( visibilityLevel ) {
			case VisibilityLevel.OutOfSight:
			case VisibilityLevel.Remembered:
				GetComponent<Renderer>().enabled = false;
				foreach ( Transform childTransform in transform ) {
					if ( childTransform.GetComponent<Renderer>() != null ) {
						childTransform.GetComponent<Renderer>().enabled = false;
					}
				}
				break;
			case VisibilityLevel.InSight:
				GetComponent<Renderer>().enabled = true;
				foreach ( Transform childTransform in transform ) {
					if ( childTransform.GetComponent<Renderer>() != null ) {
						childTransform.GetComponent<Renderer>().enabled = true;
					}
				}
				break;
		}
	}
	
	protected virtual void UpdateFactionIndicator() {}
	
	/// <summary>
	/// Rows are the acting faction and columns the target. Index 0 is NonTarget both ways, and 1
	/// and 2 are friendly to themselves and hostile to each other, e.g. [1,2] is Hostile.
	/// </summary>
	protected static readonly Reaction[,] k_reactionMatrix = new Reaction[3, 3] { 
		{ Reaction.NonTarget, Reaction.NonTarget, Reaction.NonTarget }, 
		{ Reaction.NonTarget, Reaction.Friendly,  Reaction.Hostile }, 
		{ Reaction.NonTarget, Reaction.Hostile,   Reaction.Friendly } 
	};
}
