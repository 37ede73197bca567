/*
 * Brand requirement worth a fixed 50 that passes only when the entity has an abilitySet whose
 * GetAllReactiveAbilities result is empty; every modifier is accepted alongside it.
 */
using UnityEngine;

public class NoReactiveAbilitiesRequirement : BrandRequirement {
	public override int boonBonus {
		get {
			return 50;
		}
	}
	
	public override string syllable { get { return "Pl"; } }
	
	public override bool _IsModifierCompatiable( BrandModifier proposedModifier ) {
						
		return true;
	}
	
	public override bool UsableByEntity( Entity targetEntity, int brandLevel ) {
	
		if ( targetEntity.abilitySet == null ) {
			return false;
		}
	
		if ( targetEntity.abilitySet.GetAllReactiveAbilities().Count != 0 ) {
			return false;
		}
	
		return true;
	}
	
	public override string GetDescriptionString( int brandLevel, int totalBoonStrength ) {
		return "No reactive or aura abilities";
	}
}
