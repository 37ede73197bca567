/*
 * Brand requirement worth a fixed 150 that passes only when the entity's abilitySet reports zero
 * active abilities.
 */
using UnityEngine;

public class NoActiveAbilitiesRequirement : BrandRequirement {
	public override int boonBonus {
		get {
			return 150;
		}
	}
	
	public override string syllable { get { return "Er"; } }
	
	/// <summary>
	/// Refuses twelve modifier types: SP taxes, discounts, maximum changes, regeneration and
	/// degeneration, the three stamina conditions and the last-used-element condition.
	/// </summary>
	public override bool _IsModifierCompatiable( BrandModifier proposedModifier ) {
		if ( proposedModifier is FlatSPTaxBane ) {
			return false;
		}
		
		if ( proposedModifier is MaxSPDecreaseBane ) {
			return false;
		}
		
		if ( proposedModifier is PercentSPTaxBane ) {
			return false;
		}

		if ( proposedModifier is SPDegenBane ) {
			return false;
		}
		
		if ( proposedModifier is FlatSPDiscountBoon ) {
			return false;
		}

		if ( proposedModifier is MaxSPIncreaseBoon ) {
			return false;
		}

		if ( proposedModifier is PercentSPDiscountBoon ) {
			return false;
		}

		if ( proposedModifier is SPRegenBoon ) {
			return false;
		}

		if ( proposedModifier is HighStaminaCondition ) {
			return false;
		}
		
		if ( proposedModifier is LastUsedAbilityOfElementCondition ) {
			return false;
		}

		if ( proposedModifier is LowStaminaCondition ) {
			return false;
		}

		if ( proposedModifier is MaxStaminaCondition ) {
			return false;
		}
		
		return true;
	}
	
	public override bool UsableByEntity( Entity targetEntity, int brandLevel ) {
	
		if ( targetEntity.abilitySet == null ) {
			return false;
		}
	
		// Any nonzero count fails, and a null abilitySet fails too rather than counting as none.
		if ( targetEntity.abilitySet.activeAbilityCount != 0 ) {
			return false;
		}
	
		return true;
	}
	
	public override string GetDescriptionString( int brandLevel, int totalBoonStrength ) {
		return "No active abilities";
	}
}
