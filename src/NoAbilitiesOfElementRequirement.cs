/*
 * Brand requirement forbidding any ability of one ResistanceType; Buff, Defense and Healing earn
 * 50, the other five named elements 35, and any remaining value 20.
 */
using UnityEngine;

public class NoAbilitiesOfElementRequirement : BrandRequirement {
	[SerializeField]
	protected ResistanceType m_element;
	
	public ResistanceType element {
		get { return m_element; }
	}
	
	public override int boonBonus {
		get {
			switch ( m_element ) {
				case ResistanceType.Body:
					return 35;
				case ResistanceType.Mind:
					return 35;
				case ResistanceType.Matter:
					return 35;
				case ResistanceType.Light:
					return 35;
				case ResistanceType.Dark:
					return 35;
				case ResistanceType.Buff:
					return 50;
				case ResistanceType.Defense:
					return 50;
				case ResistanceType.Healing:
					return 50;
				default:
					return 20;
			}
		}
	}
	
	public override string syllable { get { return "Ab"; } }
	
	/// <summary>
	/// Always 0 whatever brandLevel is; the requirement has no size, only an element.
	/// </summary>
	public int GetMagnitude( int brandLevel ) {
		return 0;
	}
		
	/// <summary>
	/// Refuses a LastUsedAbilityOfElementCondition only when it names the same element as this
	/// requirement; other elements and other modifier types pass.
	/// </summary>
	public override bool _IsModifierCompatiable( BrandModifier proposedModifier ) {
		if ( proposedModifier as LastUsedAbilityOfElementCondition != null ) {
			if ( ( proposedModifier as LastUsedAbilityOfElementCondition ).element == m_element ) {
				return false;
			}
		}
		
		return true;
	}
	
	public override bool UsableByEntity( Entity targetEntity, int brandLevel ) {
	
		if ( targetEntity.abilitySet == null ) {
			return false;
		}
	
		// A single ability of the element is enough to fail.
		if ( targetEntity.abilitySet.CountAbilitiesOfResistanceType( m_element ) > 0 ) {
			return false;
		}
	
		return true;
	}
	
	public override string GetDescriptionString( int brandLevel, int totalBoonStrength ) {
		return "No " + m_element.ToString() + " abilities";
	}
}
