/*
 * Brand requirement needing at least 3, 4 or 5 abilities of a chosen ResistanceType, with bonuses
 * of 20, 35 and 50.
 */
using UnityEngine;

public class SomeAbilitiesOfElementRequirement : BrandRequirement {
	/// <summary>
	/// Unlike the sibling enums this one starts at 0, so the serialized default of 0 is Three.
	/// </summary>
	public enum Intensity {
		Three = 0, // 3
		Four, // 4
		Five,
	}
	
	[SerializeField]
	protected Intensity m_intensity = 0;
	
	[SerializeField]
	protected ResistanceType m_element;
	
	public override int boonBonus {
		get {
			switch ( m_intensity ) {
				case Intensity.Three:
					return 20;
				case Intensity.Four:
					return 35;
				case Intensity.Five:
					return 50;
			}
			
			return 0;
		}
	}
	
	public override string syllable { get { return "Fo"; } }
	
	public int GetMagnitude( int brandLevel ) {
		switch ( m_intensity ) {
			case Intensity.Three:
				return 3;
			case Intensity.Four:
				return 4;
			case Intensity.Five:
				return 5;
		}
		
		return 0;
	}
	
	public override bool UsableByEntity( Entity targetEntity, int brandLevel ) {
	
		if ( targetEntity.abilitySet == null ) {
			return false;
		}
	
		// A count equal to the magnitude passes; with Four, an entity holding exactly 4 such
		// abilities meets it.
		if ( targetEntity.abilitySet.CountAbilitiesOfResistanceType( m_element ) < GetMagnitude( brandLevel ) ) {
			return false;
		}
	
		return true;
	}
	
	public override string GetDescriptionString( int brandLevel, int totalBoonStrength ) {
		return string.Empty + GetMagnitude( brandLevel ) + "+ " + m_element.ToString() + " abilities";
	}
}
