/*
 * Brand requirement restricting which kind of entity may hold the brand: a Summoner, or an entity
 * with a non-null captureable, optionally narrowed by uniqueness or by an empty prefix. Bonuses
 * run from 30 for any such entity to 100 for the narrow kinds and for Summoner.
 */
using UnityEngine;

public class SpeciesRequirement : BrandRequirement {
	protected enum SpeciesRequirementType {
		Summoner,
		Demon,
		UniqueDemon,
		NonUniqueDemon,
		NonModifiedDemon,
	};
	
	/// <summary>
	/// 0 is the first member, so a new instance defaults to Summoner.
	/// </summary>
	[SerializeField]
	protected SpeciesRequirementType m_type = 0;
	
	public override int boonBonus {
		get {
			switch ( m_type ) {
				case SpeciesRequirementType.Summoner:
					return 100;
				case SpeciesRequirementType.Demon:
					return 30;
				case SpeciesRequirementType.UniqueDemon:
					return 50;
				case SpeciesRequirementType.NonUniqueDemon:
					return 100;
				case SpeciesRequirementType.NonModifiedDemon:
					return 100;
				default:
					return 0;
			}
		}
	}
	
	public override string syllable { get { return "So"; } }
	
	/// <summary>
	/// Always 0; the check below ignores brandLevel.
	/// </summary>
	public int GetMagnitude( int brandLevel ) {
		return 0;
	}
	
	public override bool UsableByEntity( Entity targetEntity, int brandLevel ) {
	
		switch ( m_type ) {
			case SpeciesRequirementType.Summoner:
				if ( targetEntity as Summoner != null ) {
					return true;
				}
				
				return false;

			case SpeciesRequirementType.Demon:
				if ( targetEntity.captureable != null ) {
					return true;
				}
				
				return false;

			case SpeciesRequirementType.UniqueDemon:
				if ( targetEntity.captureable != null && targetEntity.unique ) {
					return true;
				}
				
				return false;

			case SpeciesRequirementType.NonUniqueDemon:
				if ( targetEntity.captureable != null && !targetEntity.unique ) {
					return true;
				}
				
				return false;

			case SpeciesRequirementType.NonModifiedDemon:
				// Only this case needs a Character, because prefix is read from it; a
				// non-Character entity fails.
				Character targetCharacter = targetEntity as Character;
				
				// prefix is compared with string.Empty, so a null prefix does not count as
				// unmodified.
				if ( targetCharacter != null && targetCharacter.captureable != null && targetCharacter.prefix == string.Empty ) {
					return true;
				}

				return false;
				
			// Values outside the enum accept every entity, while their description is empty.
			default:
				return true;
		}
	}
	
	public override string GetDescriptionString( int brandLevel, int totalBoonStrength ) {		
		switch ( m_type ) {
			case SpeciesRequirementType.Summoner:
				return "Is a Summoner";
			case SpeciesRequirementType.Demon:
				return "Is a Demon";
			case SpeciesRequirementType.UniqueDemon:
				return "Is a Unique Demon";
			case SpeciesRequirementType.NonUniqueDemon:
				return "Is a Non-Unique Demon";
			case SpeciesRequirementType.NonModifiedDemon:
				return "Is an Unmodified Demon";
			default:
				return string.Empty;
		}
	}
}
