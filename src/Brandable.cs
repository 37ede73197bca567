/*
 * Holds at most one Brand instance for its entity and gives other components that brand's effect
 * values, such as stat and resistance adjustments, but only while the brand is flagged active.
 * ApplyBrand makes a fresh copy of the brand from its prefab, replaces any current brand, caches
 * the new brand's effects and then re-checks usability. ChooseBestBrand scores candidate brands
 * and applies the best one. Each time the active flag flips, SetActiveState has the entity
 * re-evaluate its abilities and refresh its derived attributes. Saving stores the flag and the
 * brand uid, and Relink turns that uid back into a Brand and rebuilds the cached effects.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using UnityEngine;

[AddComponentMenu("Entity/Components/Brandable")]
public class Brandable : EntityComponent {
	public Brand brand {
		get {
			return m_brand;
		}
	}

	public int GetBrandEffectValue(BrandEffect brandEffect) {
		// An inactive brand contributes 0 even though m_brandEffects still holds its values, so
		// toggling activity never has to clear or rebuild the cache.
		if(!m_brandActive || !m_brandEffects.ContainsKey(brandEffect)) {
			return 0;
		}
		else {
			return m_brandEffects[brandEffect];
		}
	}

	public void ApplyBrand(Brand brandToApply) {
		// Stripping "(Clone)" lets an already instantiated brand still find its prefab; a brand
		// named "X(Clone)" loads "Prefabs/Brand/X".
		string prefabName = "Prefabs/Brand/" + brandToApply.name.Replace("(Clone)", string.Empty);
		Brand newBrand = ((GameObject) Instantiate(Resources.Load(prefabName))).GetComponent<Brand>();
		newBrand.InitializeFromBrand(brandToApply);

		// Removal destroys the previous brand's object, deactivates it and empties the cached
		// effects before the new brand takes its place.
		if(m_brand != null) {
			RemoveBrand();
		}

		m_brand = newBrand;
		m_brand.SetVisibilityLevel(VisibilityLevel.OutOfSight);
		// Effects are cached before the usability check, so the attribute refresh triggered when
		// the brand becomes active already sees the new values.
		UpdateEffects();
		CheckBrandUsability();
	}

	public bool BrandHasConditionOfType<T>() where T : BrandCondition {
		if(brand == null) {
			return false;
		}
		else {
			return brand.HasConditionOfType<T>();
		}
	}

	// Runtime method -- Purely for display purposes, assume that we still have everything required to trigger brand effects.
	public void CheckBrandUsability() {
		Summoner summoner = entity as Summoner;
		if(summoner != null) {
			// A summoner also re-checks the brands of the characters in its inactives list.
			foreach(Character c in summoner.inactives) {
				if(c.brandable != null) {
					c.brandable.CheckBrandUsability();
				}
			}
		}

		if(m_brand == null) {
			return;
		}
		// The result sets the active flag, which is what gates GetBrandEffectValue.
		SetActiveState(m_brand.UsableByEntity(entity as Character));
	}

	// Runtime method -- Used by summon abilities.
	public void ChooseBestBrand(List<Brand> brands) {
		if(brands == null || brands.Count == 0) {
			return;
		}
		Brand brandToApply = null;
		// A brand needs a strictly positive rating to be chosen; if every candidate rates zero or
		// less, no brand is applied.
		int highestEffectiveness = 0;

		foreach (Brand brand in brands) {
			int conditionsRating = 100;
			int boonsBanesBaseValue = 0;
			bool valid = true;
			foreach(BrandRequirement requirement in brand.requirements) {
				// Any single failed requirement disqualifies the brand, although the remaining
				// requirements are still checked.
				if(!requirement.UsableByEntity(entity, brand.level)) {
					valid = false;
				}
			}
			if(!valid) {
				continue;
			}

			foreach (BrandCondition condition in brand.conditions) {
				// Conditions combine as percentages starting from 100, truncating at each step:
				// two conditions rating 50 and 80 give 100*50/100 = 50, then 50*80/100 = 40.
				conditionsRating = (conditionsRating * condition.EvaluateForEntity(entity)) / 100;
			}
			foreach(BrandBoon boon in brand.boons) {
				// Boons are scaled by the brand's boonStrength percentage, while banes are added
				// unscaled.
				boonsBanesBaseValue += (boon.EvaluateForEntity(entity) * brand.boonStrength) / 100;
			}
			foreach(BrandBane bane in brand.banes) {
				boonsBanesBaseValue += bane.EvaluateForEntity(entity);
			}

			// Worked example: base value 30 under a conditions rating of 40 gives 30*40/100 = 12,
			// and at level 3 that becomes 36. Because the comparison is strict, ties keep the
			// earlier brand.
			int boonsBanesEffectiveRating = (boonsBanesBaseValue * conditionsRating) / 100;
			boonsBanesEffectiveRating *= brand.level;
			if(boonsBanesEffectiveRating > highestEffectiveness) {
				brandToApply = brand;
				highestEffectiveness = boonsBanesEffectiveRating;
			}
		}

		if(brandToApply == null) {
			return;
		}
		ApplyBrand(brandToApply);
	}

	// Runtime method -- Re-evaluates whether the brand is usable each tick.
	public void ElapseGameTick() {
		CheckBrandUsability();
	}

	// Runtime method -- Used by summon abilities to determine how much it costs to apply a brand.
	public int GetApplyBrandCost(Brand brandToApply) {
		// Cost is k_baseApplyBrandCost times the higher of the entity level and the brand level:
		// entity level 5 with brand level 3 costs 5*36 = 180, and an entity without attributes
		// counts as level 0, so the same brand costs 3*36 = 108.
		int currentLevel = 0;
		if(entity.attributes != null) {
			currentLevel = entity.attributes.currentLevel;
		}
		if(currentLevel >= brandToApply.level) {
			return currentLevel * k_baseApplyBrandCost;
		}
		else {
			return brandToApply.level * k_baseApplyBrandCost;
		}
	}

	// Runtime function -- Called by Attributes during initialization.
	public int GetStatAdjust(PrimaryStat stat) {
		switch(stat) {
			case PrimaryStat.Strength:
				return GetBrandEffectValue(BrandEffect.StrengthAdjust);
			case PrimaryStat.Magic:
				return GetBrandEffectValue(BrandEffect.MagicAdjust);
			case PrimaryStat.Vitality:
				return GetBrandEffectValue(BrandEffect.VitalityAdjust);
			case PrimaryStat.Agility:
				return GetBrandEffectValue(BrandEffect.AgilityAdjust);
			case PrimaryStat.Cunning:
				return GetBrandEffectValue(BrandEffect.CunningAdjust);
			default:
				return 0;
		}
	}

	// Runtime function -- Called by Attributes.
	public int GetResistAdjust(ResistanceType resistance) {
		// Resistance types not listed here leave the adjustment at 0.
		int retVal = 0;
		switch(resistance) {
			case ResistanceType.Slash:
				retVal = GetBrandEffectValue(BrandEffect.SlashResist);
				break;
			case ResistanceType.Impact:
				retVal = GetBrandEffectValue(BrandEffect.ImpactResist);
				break;
			case ResistanceType.Pierce:
				retVal = GetBrandEffectValue(BrandEffect.PierceResist);
				break;
			case ResistanceType.Fire:
				retVal = GetBrandEffectValue(BrandEffect.FireResist);
				break;
			case ResistanceType.Ice:
				retVal = GetBrandEffectValue(BrandEffect.IceResist);
				break;
			case ResistanceType.Electricity:
				retVal = GetBrandEffectValue(BrandEffect.ElectricityResist);
				break;
			case ResistanceType.Body:
				retVal = GetBrandEffectValue(BrandEffect.BodyResist);
				break;
			case ResistanceType.Mind:
				retVal = GetBrandEffectValue(BrandEffect.MindResist);
				break;
			case ResistanceType.Matter:
				retVal = GetBrandEffectValue(BrandEffect.MatterResist);
				break;
			case ResistanceType.Light:
				retVal = GetBrandEffectValue(BrandEffect.LightResist);
				break;
			case ResistanceType.Dark:
				retVal = GetBrandEffectValue(BrandEffect.DarkResist);
				break;
		}
		return retVal;
	}

	// Runtime method -- Used by MutationResult.
	public void RemoveBrand() {
		// Requires m_brand to be set. Deactivating first means the attribute refresh already reads
		// zero effects; the field itself is left for the caller to overwrite, as ApplyBrand does.
		SetActiveState(false);
		DestroyImmediate(m_brand.gameObject);
		m_brandEffects = new Dictionary<BrandEffect, int>();
	}

	protected void SetActiveState(bool newState) {
		if(m_brand == null) {
			newState = false;
		}
		// The refresh runs only on an actual change, so the per-tick usability check does no work
		// when the state stays the same.
		if(newState != m_brandActive) {
			m_brandActive = newState;
			// Only entities with a damageable component are refreshed: abilities are re-evaluated
			// first, then the attributes.
			if(entity.damageable != null) {
				entity.abilitySet.EvaluateAbilitySet();
				entity.damageable.UpdateFromAttributes();
			}
		}
	}

	protected void UpdateEffects() {
		if(m_brand != null) {
			m_brandEffects = m_brand.GetEffects();
		}
		else {
			m_brandEffects = new Dictionary<BrandEffect, int>();
		}
	}

	public void Initialize() {
	}

	public override void LoadFromXmlNode(XmlNode node) {
		// Reset so a save without a brandUid node leaves nothing for Relink to resolve.
		m_brandUid = -1;
		foreach(XmlNode child in node.ChildNodes) {
			switch(child.Name) {
				case "brandActive":
					// Only the exact text "true" counts as active.
					if(child.InnerText == "true") {
						m_brandActive = true;
					}
					else {
						m_brandActive = false;
					}
					break;
				case "brandUid":
					m_brandUid = Convert.ToInt32(child.InnerText);
					break;
			}
		}
	}

	/// <summary>
	/// Must run after LoadFromXmlNode. The saved uid has to be a key in linkData, because the
	/// dictionary indexer throws KeyNotFoundException for a missing key.
	/// </summary>
	public void Relink(Dictionary<int, Entity> linkData) {
		if(m_brandUid != -1) {
			m_brand = linkData[m_brandUid] as Brand;
		}
		// The effects cache is not saved, so it is rebuilt here from the relinked brand.
		UpdateEffects();
	}

	public override XmlNode SaveToXmlNode(XmlDocument document) {
		XmlNode currentNode = document.CreateElement("Brandable");
		if(m_brandActive) {
			XmlUtility.AddInnerTextNode(currentNode, "brandActive", "true");
		}
		else {
			XmlUtility.AddInnerTextNode(currentNode, "brandActive", "false");
		}

		// A uid of -1 is not written, so such a brand is absent after reloading.
		if(m_brand != null && m_brand.uid != -1) {
			XmlUtility.AddInnerTextNode(currentNode, "brandUid", m_brand.uid.ToString());
		}
		return currentNode;
	}

	public void OnDestroy() {
		if(m_brand != null) {
			// The brand object belongs to this component and is destroyed along with it.
			DestroyImmediate(brand.gameObject);
		}
	}

	protected const int k_baseApplyBrandCost = 36;

	// Serialized state.
	protected Brand m_brand;
	protected bool m_brandActive;
	protected int m_brandUid = -1;

	// Runtime storage.
	protected Dictionary<BrandEffect, int> m_brandEffects = new Dictionary<BrandEffect, int>();
}
