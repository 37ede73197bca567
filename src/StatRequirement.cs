/*
 * Brand requirement needing the base value of one PrimaryStat to reach a threshold scaled by brand
 * level; the stat chooses the syllable, and the intensity chooses the multiplier and a bonus from
 * 20 to 50.
 */
using UnityEngine;

public class StatRequirement : BrandRequirement {
	protected enum Intensity {
		Medium = 1,
		High,
		VeryHigh,
		Extreme,
	};
	
	[SerializeField]
	protected PrimaryStat m_statToCheck;
	
	[SerializeField]
	protected Intensity m_intensity = Intensity.Medium;
	
	public override int boonBonus {
		get {
			switch ( m_intensity ) {
				case Intensity.Medium:
					return 20;
				case Intensity.High:
					return 30;
				case Intensity.VeryHigh:
					return 40;
				case Intensity.Extreme:
					return 50;
				default:
					return 0;
			}
		}
	}
	
	public PrimaryStat statToCheck {
		get { return m_statToCheck; }
	}
	
	public override string syllable {
		get {
			switch ( m_statToCheck ) {
				case PrimaryStat.Strength:
					return "Lif";
				case PrimaryStat.Magic:
					return "Dis";
				case PrimaryStat.Vitality:
					return "Sur";
				case PrimaryStat.Agility:
					return "Ev";
				case PrimaryStat.Cunning:
					return "Ou";
				default:
					return "Nul";
			}
		}
	}
	
	/// <summary>
	/// Integer percentage scaling truncates: brand level 7 gives 7, 10, 14 and 17 for Medium
	/// through Extreme.
	/// </summary>
	public int GetMagnitude( int brandLevel ) {
		switch ( m_intensity ) {
			case Intensity.Medium:
				return brandLevel * 100 / 100;
			case Intensity.High:
				return brandLevel * 150 / 100;
			case Intensity.VeryHigh:
				return brandLevel * 200 / 100;
			case Intensity.Extreme:
				return brandLevel * 250 / 100;
			default:
				return 0;
		}
	}
	
	/// <summary>
	/// Two stat requirements count as identical when they check the same stat, whatever their
	/// intensities; no other modifier type is ever identical.
	/// </summary>
	public override bool IsModifierIdentical( BrandModifier proposedModifier ) {
		StatRequirement statReq = proposedModifier as StatRequirement;
		
		if ( statReq != null && m_statToCheck == statReq.statToCheck ) {
			return true;
		}
		
		return false;
	}
	
	public override bool UsableByEntity( Entity targetEntity, int brandLevel ) {
		if ( targetEntity.attributes == null ) {
			return false;
		}
	
		// Reads the base stat from GetPrimaryStatBase rather than a modified value, in line with
		// the Base wording of the description.
		if ( targetEntity.attributes.GetPrimaryStatBase( m_statToCheck ) < GetMagnitude( brandLevel ) ) {
			return false;
		}
	
		return true;
	}
	
	public override string GetDescriptionString( int brandLevel, int totalBoonStrength ) {
		return "Base " + m_statToCheck.ToString() + " is " + GetMagnitude( brandLevel ) + " or more";
	}
}
