/*
 * Brand requirement demanding a minimum internal character level that rises with the brand level;
 * higher intensities add more levels and give boon bonuses from 100 to 800.
 */
using UnityEngine;

public class HighLevelRequirement : BrandRequirement {
	protected enum Intensity {
		Medium = 1,
		High,
		VeryHigh,
		Extreme,
	};
	
	[SerializeField]
	protected Intensity m_intensity = Intensity.Medium;
	
	public override int boonBonus {
		get {
			switch ( m_intensity ) {
				case Intensity.Medium:
					return 100;
				case Intensity.High:
					return 200;
				case Intensity.VeryHigh:
					return 400;
				case Intensity.Extreme:
					return 800;
				default:
					return 0;
			}
		}
	}
	
	public override string syllable { get { return "Pa"; } }
	
	/// <summary>
	/// Returns an offset from brandLevel rather than a fixed value: brand level 10 at Extreme needs
	/// level 30.
	/// </summary>
	public int GetMagnitude( int brandLevel ) {
		switch ( m_intensity ) {
			case Intensity.Medium:
				return brandLevel + 5;
			case Intensity.High:
				return brandLevel + 10;
			case Intensity.VeryHigh:
				return brandLevel + 15;
			case Intensity.Extreme:
				return brandLevel + 20;
			default:
				return 0;
		}
	}
	
	public override bool UsableByEntity( Entity targetEntity, int brandLevel ) {
		if ( targetEntity.attributes == null ) {
			return false;
		}
	
		// Compares currentLevel directly, without removing Attributes.k_baseLevel as the
		// description does.
		if ( targetEntity.attributes.currentLevel < GetMagnitude( brandLevel ) ) {
			return false;
		}
	
		return true;
	}
	
	public override string GetDescriptionString( int brandLevel, int totalBoonStrength ) {
		// The check is on the internal level, which is the shown level plus the base level; with
		// brand level 10 and Medium, it shows 6 while the check needs 15.
		return "Level is " + ( GetMagnitude( brandLevel ) - Attributes.k_baseLevel ) + " or higher";
	}
}
