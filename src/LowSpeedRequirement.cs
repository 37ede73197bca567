/*
 * Brand requirement whose derived Speed must be at most 95 at Medium or 80 at High, the stricter
 * High cap earning the larger bonus.
 */
using UnityEngine;

public class LowSpeedRequirement : BrandRequirement {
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
	
	public override string syllable { get { return "Tu"; } }
	
	public int GetMagnitude( int brandLevel ) {
		switch ( m_intensity ) {
			case Intensity.Medium:
				return 95;
			case Intensity.High:
				return 80;
			default:
				return 0;
		}
	}
	
	/// <summary>
	/// Excludes speed boons, speed banes and HighSpeedRequirement, so this cap is never paired with
	/// speed changes or a speed floor.
	/// </summary>
	public override bool _IsModifierCompatiable( BrandModifier proposedModifier ) {
		
		if ( proposedModifier is SpeedIncreaseBoon || proposedModifier is SpeedDecreaseBane ) {
			return false;
		}
		
		if ( proposedModifier is HighSpeedRequirement ) {
			return false;
		}
		
		return true;
	}
	
	public override bool UsableByEntity( Entity targetEntity, int brandLevel ) {
		
		if ( targetEntity.attributes == null ) {
			return false;
		}
	
		// Only strictly greater speed fails, so exactly 95 passes at Medium.
		if ( targetEntity.attributes.GetDerivedStatValue( DerivedStat.Speed ) > GetMagnitude( brandLevel ) ) {
			return false;
		}
		
		return true;
	}
	
	public override string GetDescriptionString( int brandLevel, int totalBoonStrength ) {
		return "Speed is " + GetMagnitude( brandLevel ) + "% or less";
	}
}
