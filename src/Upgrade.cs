/*
 * Relic upgrade set up in the inspector with a cost, granted flags, prerequisite upgrades and an
 * upgrade it replaces, all exposed read-only. The constants hold tuning numbers for upgrade
 * effects. ApplySoulArmor copies health, speed and base resistances from a source entity onto a
 * target, then rebuilds the target's damageable and recolors it.
 */
using System.Collections.Generic;
using UnityEngine;

[AddComponentMenu("Relic Upgrade")]
public class Upgrade : MonoBehaviour
{
	public const int k_enemySenseLevelBonus = 6;
	public const int k_fusionSaverDiscount = 25;
	public const int k_copySaverDiscount = 25;

	public const int k_consumeHPThreshold = 25;
	public const int k_consumeHPDivisor = 2;
	public const int k_consumeSPThreshold = 25;
	public const int k_consumeSPDivisor = 1;
	public const int k_consumeMaxHPThreshold = 75;
	public const int k_consumeMaxHPDivisor = 2;

	public const int k_recyclePercentBase = 1;
	public const int k_recyclePercentPerLevel = 2;
	public const int k_recyclePercentMax = 25;

	public const int k_SEPIminimumMultiplier = 20;
	public const int k_SEPImaximumMultiplier = 28;

	public const int k_enemyLureLevelBonus = 6;

	public const int k_auxPrimaryMultiplier = 34;
	public const int k_auxSecondaryMultiplier = 17;

	public const int k_callDemonLevelBonus = 6;

	public const int k_reviveDemonLevelBonus = 6;

	public const int k_brandCapacityBonus = 12;

	public const int k_alterSelfIntensity = 10;

	[SerializeField]
	protected Upgrade m_replacesUpgrade;
	[SerializeField]
	protected int m_upgradeCost = 10;
	[SerializeField]
	protected List<UpgradeFlag> m_flagsGranted = new List<UpgradeFlag>();
	[SerializeField]
	protected List<Upgrade> m_prerequisites = new List<Upgrade>();

	/// <summary>
	/// The text is looked up by the game object's name, so renaming the object changes which
	/// description is found.
	/// </summary>
	public string description
	{
		get
		{
			return UpgradeDescriptions.GetUpgradeDescription(name);
		}
	}
	public List<UpgradeFlag> flagsGranted
	{
		get
		{
			return m_flagsGranted;
		}
	}
	public List<Upgrade> prerequisites
	{
		get
		{
			return m_prerequisites;
		}
	}
	public Upgrade replacesUpgrade
	{
		get
		{
			return m_replacesUpgrade;
		}
	}
	public int upgradeCost
	{
		get
		{
			return m_upgradeCost;
		}
	}

	/// <summary>
	/// Each copy step runs only when both target and source have that component; a missing
	/// component on either side skips just that step.
	/// </summary>
	public static void ApplySoulArmor(Entity target, Entity soulArmorSource)
	{
		if (target.attributes != null && soulArmorSource.attributes != null)
		{
			// Copy the Fortitude value so that the Soul Armoring entity can provide more or
			// less health than normal.
			target.attributes.healthModifier = 25 + soulArmorSource.attributes.adjustedHealthModifier;

			// For example, a source adjusted health modifier of 10 gives the target 35. Speed is
			// taken from the raw, unadjusted modifier.
			target.attributes.speedModifier = soulArmorSource.attributes.speedModifier;
		}
		if (target.resistances != null && soulArmorSource.resistances != null)
		{
			// Replace any innate resistances with the resistances of the original.
			foreach (ResistanceType resistanceType in System.Enum.GetValues(typeof(ResistanceType)))
			{
				// Count is excluded, so only the other enum members get a level copied.
				if (resistanceType == ResistanceType.Count)
				{
					continue;
				}
				target.resistances.SetResistanceLevel(resistanceType, soulArmorSource.resistances.GetBaseResistanceLevel(resistanceType));
			}
		}

		// This comes after both copies so the damageable is rebuilt from the new attributes and
		// resistances.
		if (target.damageable != null)
		{
			target.damageable.UpdateFromAttributes();
		}

		Character targetCharacter = target as Character;
		// Integer Random.Range excludes its upper bound, so the index runs from 1 to the material
		// count minus one and is never 0.
		targetCharacter.alternateColor = Random.Range(1, CharacterMaterialSet.GetMaterialCount());

		// Only a change to the player triggers a party display refresh.
		if (target is Player)
		{
			Demon.RefreshPartyDisplay();
		}
	}
}
