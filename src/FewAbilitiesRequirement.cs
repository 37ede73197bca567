/*
 * Brand requirement capping an entity's ability count, where smaller caps give a larger boon
 * bonus, from 20 for Seven up to 75 for Four.
 */
using UnityEngine;

public class FewAbilitiesRequirement : BrandRequirement {
	public enum Intensity {
		/// <summary>
		/// Members start at 1, so a serialized 0 matches no member and falls to the default cases,
		/// giving bonus and magnitude 0.
		/// </summary>
		Seven = 1,
		Six,
		Five,
		Four,
	};
	
	[SerializeField]
	protected Intensity m_intensity = Intensity.Seven;
	
	public override int boonBonus {
		get {
			switch ( m_intensity ) {
				case Intensity.Seven:
					return 20;
				case Intensity.Six:
					return 35;
				case Intensity.Five:
					return 50;
				case Intensity.Four:
					return 75;
				default:
					return 0;
			}
		}
	}
	
	public override string syllable { get { return "Em"; } }
	
	public int GetMagnitude( int brandLevel ) {
		switch ( m_intensity ) {
			case Intensity.Seven:
				return 7;
			case Intensity.Six:
				return 6;
			case Intensity.Five:
				return 5;
			case Intensity.Four:
				return 4;
			default:
				return 0;
		}
	}
	
	public override bool _IsModifierCompatiable( BrandModifier proposedModifier ) {
		return true;
	}
	
	public override bool UsableByEntity( Entity targetEntity, int brandLevel ) {
	
		if ( targetEntity.abilitySet == null ) {
			return false;
		}
	
		// One is subtracted from abilityCount before comparing, so with Seven an entity with 8
		// counted abilities passes and one with 9 fails.
		if ( targetEntity.abilitySet.abilityCount - 1 > GetMagnitude( brandLevel ) ) {
			return false;
		}
	
		return true;
	}
	
	public override string GetDescriptionString( int brandLevel, int totalBoonStrength ) {
		return string.Empty + GetMagnitude( brandLevel ) + " or less abilities";
	}
}
