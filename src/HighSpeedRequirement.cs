/*
 * Brand requirement needing a derived Speed of at least 105 at Medium or 120 at High, whatever the
 * brand level.
 */
using UnityEngine;

public class HighSpeedRequirement : BrandRequirement {	
	protected enum Intensity {
		Medium = 1,
		High,
	};
	
	[SerializeField]
	protected Intensity m_intensity = Intensity.Medium;
	
	public override int boonBonus {
		get {
			switch ( m_intensity ) {
				case Intensity.Medium:
					return 35;
				case Intensity.High:
					return 50;
				default:
					return 0;
			}
		}
	}
	
	public override string syllable { get { return "Ha"; } }
	
	public int GetMagnitude( int brandLevel ) {
		switch ( m_intensity ) {
			case Intensity.Medium:
				return 105;
			case Intensity.High:
				return 120;
			default:
				return 0;
		}
	}
	
	/// <summary>
	/// Refuses speed boons and banes and the opposing LowSpeedRequirement, so this speed floor is
	/// never paired with modifiers that change speed or with a speed cap.
	/// </summary>
	public override bool _IsModifierCompatiable( BrandModifier proposedModifier ) {
		
		if ( proposedModifier is SpeedIncreaseBoon || proposedModifier is SpeedDecreaseBane ) {
			return false;
		}
		
		if ( proposedModifier is LowSpeedRequirement ) {
			return false;
		}
		
		return true;
	}
	
	public override bool UsableByEntity( Entity targetEntity, int brandLevel ) {
		
		if ( targetEntity.attributes == null ) {
			return false;
		}
	
		// Only strictly lower speed fails, so an entity exactly at 105 passes at Medium.
		if ( targetEntity.attributes.GetDerivedStatValue( DerivedStat.Speed ) < GetMagnitude( brandLevel ) ) {
			return false;
		}
		
		return true;
	}
	
	public override string GetDescriptionString( int brandLevel, int totalBoonStrength ) {
		return "Speed is " + GetMagnitude( brandLevel ) + "% or more";
	}
}
