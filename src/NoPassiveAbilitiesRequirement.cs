/*
 * Brand requirement worth a fixed 100 that passes only when the entity has an abilitySet and
 * HasAnyPassives reports false; every other modifier is accepted alongside it.
 */
using UnityEngine;

public class NoPassiveAbilitiesRequirement : BrandRequirement {
	public override int boonBonus {
		get {
			return 100;
		}
	}
	
	public override string syllable { get { return "Ac"; } }
	
	public override bool _IsModifierCompatiable( BrandModifier proposedModifier ) {
						
		return true;
	}
	
	public override bool UsableByEntity( Entity targetEntity, int brandLevel ) {
	
		if ( targetEntity.abilitySet == null ) {
			return false;
		}
	
		if ( targetEntity.abilitySet.HasAnyPassives() ) {
			return false;
		}
	
		return true;
	}
	
	public override string GetDescriptionString( int brandLevel, int totalBoonStrength ) {
		return "No passive abilities";
	}
}
