/*
 * Brand requirement capping abilitySet.baseMaximumStaminaCost at 20, 15, 10, 5 or 0; lower caps
 * give larger boon bonuses, from 20 up to 150.
 */
using UnityEngine;

public class MaximumSPCostRequirement : BrandRequirement {	
	public enum Intensity {
		Twenty = 1,
		Fifteen,
		Ten,
		Five,
		Zero,
	}
	
	[SerializeField]
	protected Intensity m_intensity = Intensity.Twenty;
	
	public Intensity intensity {
		get { return m_intensity; }
	}
	
	public override int boonBonus {
		get {
			switch ( m_intensity ) {
				case Intensity.Twenty:
					return 20;
				case Intensity.Fifteen:
					return 45;
				case Intensity.Ten:
					return 75;
				case Intensity.Five:
					return 100;
				case Intensity.Zero:
					return 150;
				default:
					return 0;
			}
		}
	}
	
	public override string syllable { get { return "Rel"; } }
	
	/// <summary>
	/// Values ignore brandLevel; Zero and out-of-range intensities both give 0.
	/// </summary>
	public int GetMagnitude( int brandLevel ) {
		switch ( m_intensity ) {
			case Intensity.Twenty:
				return 20;
			case Intensity.Fifteen:
				return 15;
			case Intensity.Ten:
				return 10;
			case Intensity.Five:
				return 5;
			case Intensity.Zero:
				return 0;
			default:
				return 0;
		}
	}
	
	/// <summary>
	/// Only the Zero cap restricts pairing: it then refuses the ten SP and stamina modifier types
	/// checked below, stamina conditions included, while every other cap accepts all modifiers.
	/// </summary>
	public override bool _IsModifierCompatiable( BrandModifier proposedModifier ) {
				
		if ( m_intensity == Intensity.Zero ) {
			if ( proposedModifier is MaxSPDecreaseBane ) {
				return false;
			}
			
			if ( proposedModifier is SPDegenBane ) {
				return false;
			}
			
			if ( proposedModifier is MaxSPIncreaseBoon ) {
				return false;
			}

			if ( proposedModifier is SPRegenBoon ) {
				return false;
			}

			if ( proposedModifier is HighStaminaCondition ) {
				return false;
			}

			if ( proposedModifier is LowStaminaCondition ) {
				return false;
			}

			if ( proposedModifier is MaxStaminaCondition ) {
				return false;
			}
			
			if ( proposedModifier is FlatSPDiscountBoon ) {
				return false;
			}
			
			if ( proposedModifier is FlatSPTaxBane ) {
				return false;
			}
			
			if ( proposedModifier is PercentSPTaxBane ) {
				return false;
			}
		}
		
		return true;
	}
	
	public override bool UsableByEntity( Entity targetEntity, int brandLevel ) {
	
		if ( targetEntity.abilitySet == null ) {
			return false;
		}
	
		// The cap is inclusive, so at Zero only a base maximum cost of 0 or less passes; a null
		// abilitySet always fails.
		if ( targetEntity.abilitySet.baseMaximumStaminaCost > GetMagnitude( brandLevel ) ) {
			return false;
		}
	
		return true;
	}
	
	public override string GetDescriptionString( int brandLevel, int totalBoonStrength ) {
		return "No base SP cost above " + GetMagnitude( brandLevel );
	}
}
