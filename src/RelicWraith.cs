/*
 * Builds an enemy summoner from a saved ghost record and persists that summoner's identity.
 * SetupFromGhostData copies the record's counters, parses its XML and hands each top-level element
 * to SetupStats, SetupAbilities, SetupUpgrades or SetupBrand. It holds the Demons element until
 * the others are done, then builds the stable through SetupDemons and SetupDemon. Levels of the
 * wraith and its brand are capped at 110% of the player's level, and each demon and demon brand is
 * capped by a level derived from the wraith's own level. LoadFromXmlNode and SaveToXmlNode store
 * the player name, ghost ID, kill count and spawn count beside the base class data.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using UnityEngine;

/// <summary>
/// Enemy summoner type: RelicWraith.
/// </summary>
[AddComponentMenu("Entity/Types/Relic Wraith")]
public class RelicWraith : Summoner
{
    /// <summary>
    /// Element and attribute names read from the ghost XML. Several share a value, such as "name"
    /// and "level", and are told apart only by the parent element each helper is walking.
    /// </summary>
    public const string k_relicWraithTag                      = "Ghosts";
    public const string k_relicWraithGhostTag                 = "ghostData";
    public const string k_relicWraithNameTag                  = "name";
    public const string k_relicWraithTypeTag                  = "relicWraithType";
    public const string k_relicWraithFloorTag                 = "floor";
    public const string k_relicWraithStatsTag                 = "Stats";
    public const string k_relicWraithLevelTag                 = "level";
    public const string k_relicWraithStrengthTag              = "strength";
    public const string k_relicWraithMagicTag                 = "magic";
    public const string k_relicWraithVitalityTag              = "vitality";
    public const string k_relicWraithAgilityTag               = "agility";
    public const string k_relicWraithCunningTag               = "cunning";
    public const string k_relicWraithAbilitiesTag             = "Abilities";
    public const string k_relicWraithAbilityTag               = "ability";
    public const string k_relicWraithUpgradesTag              = "Upgrades";
    public const string k_relicWraithBrandTag                 = "Brand";
    public const string k_relicWraithBrandNameTag             = "name";
    public const string k_relicWraithBrandColorTag            = "color";
    public const string k_relicWraithBrandLevelTag            = "level";
    public const string k_relicWraithBrandBoonTag             = "boon";
    public const string k_relicWraithBrandBaneTag             = "bane";
    public const string k_relicWraithBrandConditionTag        = "condition";
    public const string k_relicWraithBrandRequirementTag      = "requirement";
    public const string k_relicWraithUpgradeTag               = "upgrade";
    public const string k_relicWraithDemonsTag                = "Demons";
    public const string k_relicWraithDemonTag                 = "demon";
    public const string k_relicWraithDemonNameTag             = "name";
    public const string k_relicWraithDemonLevelTag            = "level";
    public const string k_relicWraithDemonModifierTag         = "modifier";
    public const string k_relicWraithDemonAbilityTag          = "ability";
    public const string k_relicWraithDemonBrandNameTag        = "brandName";
    public const string k_relicWraithDemonBrandColorTag       = "brandColor";
    public const string k_relicWraithDemonBrandLevelTag       = "brandLevel";
    public const string k_relicWraithDemonBrandBoonTag        = "boon";
    public const string k_relicWraithDemonBrandBaneTag        = "bane";
    public const string k_relicWraithDemonBrandConditionTag   = "condition";
    public const string k_relicWraithDemonBrandRequirementTag = "requirement";

    /// <summary>
    /// The backing variable for the property ghostId.
    /// </summary>
    protected int m_ghostId;

    /// <summary>
    /// The backing variable for the property killCount.
    /// </summary>
    protected int m_killCount;

    /// <summary>
    /// The backing variable for the property spawnCount.
    /// </summary>
    protected int m_spawnCount;

    /// <summary>
    /// The backing variable for playerName, a string.
    /// </summary>
    protected string m_playerName = "Player";

    // PUBLIC INTERFACE! /////////////////////////////////////////////////////

    /// <summary>
    /// Read-only access to the ghost ID.
    /// </summary>
    public int ghostId
    {
        get { return m_ghostId; }
    }

    /// <summary>
    /// Read-only access to the kill count.
    /// </summary>
    public int killCount
    {
        get { return m_killCount; }
    }

    /// <summary>
    /// Read-only access to the spawn count.
    /// </summary>
    public int spawnCount
    {
        get { return m_spawnCount; }
    }

    /// <summary>
    /// Proper name of the relic wraith.
    /// </summary>
    public override string properName
    {
        // Shows the stored player name only for ghosts with an ID of zero or below, or when the
        // option to show other players' names is Yes. Otherwise the name is "Player", and that
        // literal in either case becomes an empty string. Example: ghost ID 7 with the option off
        // gives "". Ghost ID 0 with stored name "Ann" gives "Ann".
        get
        {
            string ret = "Player";
            if (m_ghostId <= 0 || OptionManager.showOtherPlayerNames.setting == YesOrNoOption.Setting.Yes)
            {
                ret = m_playerName;
            }
            
            if (ret == "Player")
            {
                ret = string.Empty;
            }
            return ret;
        }

        set
        {
            // Stores into the inherited m_properName field.
            m_properName = value;
        }
    }

    /// <summary>
    /// Configures the relic wraith based on some ghost data.
    /// </summary>
    /// <param name="completeGhostData">The data to configure from.</param>
    public void SetupFromGhostData(CompleteGhostData completeGhostData)
    {
        // The record's name is capitalized here and may be replaced below by the XML root's name
        // attribute.
        m_playerName = GrammarUtility.Capitalize(completeGhostData.name);
        m_ghostId    = completeGhostData.ghostId;
        m_killCount  = completeGhostData.killCount;
        m_spawnCount = completeGhostData.randomSpawnCount;
        XmlDocument document = new XmlDocument();
        // With no resolver, LoadXml fetches no external DTDs or entities named in the ghost XML.
        document.XmlResolver = null;
        document.LoadXml(completeGhostData.ghostXml);
        XmlNode ghostRootNode = document.DocumentElement;

        // Only ghosts with an ID of zero or below take their display name from the root element's
        // name attribute.
        if (m_ghostId <= 0 && ghostRootNode.Attributes[k_relicWraithNameTag] != null)
        {
            m_playerName = GrammarUtility.Capitalize(ghostRootNode.Attributes[k_relicWraithNameTag].Value);
        }

        XmlNode demonsNode = null;

        // Unknown elements are ignored. A repeated element is handled again each time it appears,
        // so its helper runs twice.
        foreach (XmlNode node in ghostRootNode.ChildNodes)
        {
            switch (node.Name)
            {
            case k_relicWraithStatsTag:
                SetupStats(node);
                break;
            case k_relicWraithAbilitiesTag:
                SetupAbilities(node);
                break;
            case k_relicWraithUpgradesTag:
                SetupUpgrades(node);
                break;
            case k_relicWraithBrandTag:
                SetupBrand(node);
                break;
            case k_relicWraithDemonsTag:
                // Demons are built after the loop so that SetupStats has already set
                // attributes.currentLevel, which SetupDemon uses to cap demon levels, whatever
                // order the elements appear in.
                demonsNode = node; // Defer loading demons until last.
                break;
            default:
                break;
            }
        }

        // Add an alternate color for Soul Armor upgrade.
        if (HasUpgradeFlag(UpgradeFlag.SoulArmor))
        {
            // The integer overload of Random.Range excludes its upper bound, so the chosen color
            // index is at least 1 and below the material count.
            alternateColor = UnityEngine.Random.Range(1, CharacterMaterialSet.GetMaterialCount());
            List<ResistanceType> weaknesses = new List<ResistanceType>();
            if (resistances != null)
            {
                // Find all weaknesses of this character.
                foreach (ResistanceType type in Enum.GetValues(typeof(ResistanceType)))
                {
                    if (resistances.GetResistanceLevel(type) == ResistanceLevel.Weak)
                    {
                        weaknesses.Add(type);
                    }
                }
            }
            // Acts only when the wraith has two or more weaknesses. Physical ones are then
            // dropped, so only a non-physical weakness is ever changed. If every weakness was
            // physical, chosenType stays None and nothing changes.
            if (weaknesses.Count >= 2)
            {
                // Remove physical resistances.
                foreach (ResistanceType type in Resistances.k_physicalResistanceTypes)
                {
                    if (weaknesses.Contains(type))
                    {
                        weaknesses.Remove(type);
                    }
                }
                // Choose a random non-physical weakness.
                ResistanceType chosenType = ResistanceType.None;
                if (weaknesses.Count >= 1)
                {
                    // Example: weaknesses {physical P, A, B} leave {A, B}, and one of the two is
                    // picked at random.
                    chosenType = weaknesses[UnityEngine.Random.Range(0, weaknesses.Count)];
                }
                if (chosenType != ResistanceType.None)
                {
                    // Change the weakness to what the character would have after gaining the Soul Armor upgrade.
                    if (attributes == null || attributes.displayLevel <= 10)
                    {
                        resistances.SetResistanceLevel(chosenType, ResistanceLevel.Normal);
                    }
                    else if (attributes.displayLevel >= 11 && attributes.displayLevel <= 25)
                    {
                        resistances.SetResistanceLevel(chosenType, ResistanceLevel.Resistant);
                    }
                    else
                    {
                        resistances.SetResistanceLevel(chosenType, ResistanceLevel.Immune);
                    }
                }
            }
        }
        if (demonsNode != null)
        {
            SetupDemons(demonsNode);
        }
        // Healing comes after stats, brand and demons are applied, so health is filled to the
        // final maxima.
        FullyHeal();
        foreach (Character demon in stable)
        {
            demon.FullyHeal();
        }
        // Releases assets loaded through Resources.Load during setup that are no longer
        // referenced.
        Resources.UnloadUnusedAssets();
    }

    // IMPLEMENTATION DETAILS! ///////////////////////////////////////////////
    protected void SetupStats(XmlNode statsNode)
    {
        // Index 0 of both lists is never read from XML and stays 0. Indices 1 to 5 hold strength,
        // magic, vitality, agility and cunning. Convert.ToInt32 throws on non-numeric text.
        int                displayLevel = 0;
        List<int>          baseStats    = new List<int>(new int[6]);
        List<int>          growthRates  = new List<int>(new int[6]);
        foreach (XmlNode childNode in statsNode.ChildNodes)
        {
            switch (childNode.Name)
            {
            case k_relicWraithLevelTag:
                displayLevel = Convert.ToInt32(childNode.InnerText);
                break;

            case k_relicWraithStrengthTag:
                baseStats[1] = Convert.ToInt32(childNode.InnerText);
                break;

            case k_relicWraithMagicTag:
                baseStats[2] = Convert.ToInt32(childNode.InnerText);
                break;

            case k_relicWraithVitalityTag:
                baseStats[3] = Convert.ToInt32(childNode.InnerText);
                break;

            case k_relicWraithAgilityTag:
                baseStats[4] = Convert.ToInt32(childNode.InnerText);
                break;

            case k_relicWraithCunningTag:
                baseStats[5] = Convert.ToInt32(childNode.InnerText);
                break;
            }
        }
        // Growth rate = (100 × base + 50) / level in integer math, capped at 250. Example: base 20
        // at level 10 gives 2050 / 10 = 205. Base 30 at level 12 gives 254, which is capped to
        // 250. A missing or zero level leaves every rate at 0 and avoids division by zero.
        if (displayLevel > 0)
        {
            for (int index = 0; index < growthRates.Count; ++index)
            {
                growthRates[index] = (100 * baseStats[index] + 50) / displayLevel;
                if (growthRates[index] > 250)
                {
                    growthRates[index] = 250;
                }
            }
        }
        // The rates above use the uncapped level. The level itself is then capped at 110% of the
        // player's level, rounded down. Example: player level 20 caps a saved level 30 to 22.
        if (displayLevel > Demon.player.attributes.currentLevel * 110 / 100)
        {
            displayLevel = Demon.player.attributes.currentLevel * 110 / 100;
        }
        attributes.currentLevel      = displayLevel;
        attributes.strengthGrowthRate = growthRates[1];
        attributes.magicGrowthRate    = growthRates[2];
        attributes.vitalityGrowthRate = growthRates[3];
        attributes.agilityGrowthRate  = growthRates[4];
        attributes.cunningGrowthRate  = growthRates[5];
        // Allocation is reset only after level and growth rates are set, so it uses the new
        // values.
        attributes.ResetAllocation();
        
        if (damageable != null)
        {
            // Refreshes health-related values from the new attributes when the character is
            // damageable.
            damageable.UpdateFromAttributes();
        }
    }

    protected void SetupAbilities(XmlNode abilitiesNode)
    {
        // Each ability element names a prefab under Prefabs/Ability/. Names with no prefab, or a
        // wraith without an ability set, are skipped. The set is not cleared first here, unlike in
        // SetupDemon.
        foreach (XmlNode childNode in abilitiesNode.ChildNodes)
        {
            switch (childNode.Name)
            {
            case k_relicWraithAbilityTag:
                GameObject abilityGO = Resources.Load("Prefabs/Ability/" + childNode.InnerText) as GameObject;
                if (abilitySet != null && abilityGO != null)
                {
                    abilitySet.AddAbility(abilityGO.GetComponent<Ability>());
                }
                break;
            }
        }
    }

    protected void SetupUpgrades(XmlNode upgradesNode)
    {
        foreach (XmlNode childNode in upgradesNode.ChildNodes)
        {
            switch (childNode.Name)
            {
            case k_relicWraithUpgradeTag:
                // Missing prefabs are skipped silently. GetComponent may still add a null if the
                // prefab has no Upgrade.
                GameObject upgradeGO = Resources.Load("Prefabs/Upgrade/" + childNode.InnerText) as GameObject;
                if (upgradeGO != null)
                {
                    m_upgrades.Add(upgradeGO.GetComponent<Upgrade>());
                }
                break;
            }
        }
        // Rebuilding the flags after all upgrades are added lets HasUpgradeFlag in
        // SetupFromGhostData see them.
        UpdateUpgradeFlags();
    }

    protected void SetupBrand(XmlNode brandNode)
    {
        GameObject brandGO = null;
        Brand      brand   = null;

        // The first pass only finds the prefab, and a later name element overrides an earlier one.
        // This lets color, level and modifiers be applied in the second pass whatever their order.
        // With no name or no prefab, the wraith gets no brand.
        foreach (XmlNode childNode in brandNode.ChildNodes)
        {
            switch (childNode.Name)
            {
            case k_relicWraithBrandNameTag:
                brandGO = Resources.Load("Prefabs/Brand/" + childNode.InnerText) as GameObject;
                break;
            }
        }

        if (brandGO == null)
        {
            return;
        }

        // Instantiates a temporary copy so the loaded prefab asset itself is not modified.
        brand = (UnityEngine.Object.Instantiate(brandGO) as GameObject).GetComponent<Brand>();
        if (brand == null)
        {
            return;
        }

        foreach (XmlNode childNode in brandNode.ChildNodes)
        {
            switch (childNode.Name)
            {
            case k_relicWraithBrandColorTag:
                brand.alternateColor = Convert.ToInt32(childNode.InnerText);
                break;

            case k_relicWraithBrandLevelTag:
                brand.level = Convert.ToInt32(childNode.InnerText);
                break;

            case k_relicWraithBrandBoonTag:
                brand.LoadModifier("BrandModifier/Boon/" + childNode.InnerText);
                break;

            case k_relicWraithBrandBaneTag:
                brand.LoadModifier("BrandModifier/Bane/" + childNode.InnerText);
                break;

            case k_relicWraithBrandConditionTag:
                brand.LoadModifier("BrandModifier/Condition/" + childNode.InnerText);
                break;

            case k_relicWraithBrandRequirementTag:
                brand.LoadModifier("BrandModifier/Requirement/" + childNode.InnerText);
                break;
            }
        }

        // Same 110% cap as the wraith's level. Example: player level 15 caps brand level 20 to 16.
        if (brand.level > Demon.player.attributes.currentLevel * 110 / 100)
        {
            brand.level = Demon.player.attributes.currentLevel * 110 / 100;
        }
        brand.InitializeLate();
        brandable.ApplyBrand(brand);

        // The temporary instance is destroyed right after ApplyBrand, so anything needed from it
        // must be taken during that call.
        GameObject.DestroyImmediate(brand.gameObject);
    }

    protected void SetupDemons(XmlNode demonsNode)
    {
        foreach (XmlNode demonNode in demonsNode.ChildNodes)
        {
            // Only demon elements are handled. SetupDemon itself stops once the stable is full.
            if (demonNode.Name == k_relicWraithDemonTag)
            {
                SetupDemon(demonNode);
            }
        }
    }

    protected void SetupDemon(XmlNode demonNode)
    {
        // Extra demon elements beyond the stable size are ignored.
        if (m_stable.Count >= m_stableSize)
        {
            return;
        }
        Character  demon          = null;
        int        displayLevel   = 0;
        int        adjustedLevel  = 0;
        CharacterModifier modifier      = null;
        List<string> demonAbilities = new List<string>(10);
        string     brandName      = string.Empty;
        int        brandLevel     = 0;
        int        brandColor     = 0;
        string     boon1          = string.Empty;
        string     boon2          = string.Empty;
        string     bane           = string.Empty;
        string     condition      = string.Empty;
        string     requirement    = string.Empty;

        if (attributes != null)
        {
            // Demon and demon-brand levels are capped at the wraith's level + 1 + level / 10.
            // Example: level 22 gives 22 + 1 + 2 = 25. Without attributes the cap is 0.
            adjustedLevel = attributes.currentLevel + 1 + (attributes.currentLevel / 10);
        }

        // Brand data is only gathered in this loop and used after the demon is built, so element
        // order does not matter. A name with no matching prefab or Character component ends the
        // method without adding anything.
        foreach (XmlNode childNode in demonNode.ChildNodes)
        {
            switch (childNode.Name)
            {
            case k_relicWraithDemonNameTag:
                GameObject demonGO = Resources.Load("Prefabs/Character/" + childNode.InnerText) as GameObject;
                if (demonGO != null)
                {
                    demon = (UnityEngine.Object.Instantiate(demonGO) as GameObject).GetComponent<Character>();
                }
                if (demon == null)
                {
                    return;
                }
                break;

            case k_relicWraithDemonLevelTag:
                displayLevel = Convert.ToInt32(childNode.InnerText);
                break;

            case k_relicWraithDemonModifierTag:
                GameObject modifierGO = Resources.Load("Prefabs/Modifier/" + childNode.InnerText) as GameObject;
                if (modifierGO != null)
                {
                    modifier = modifierGO.GetComponent<CharacterModifier>();
                }
                break;

            case k_relicWraithDemonAbilityTag:
                demonAbilities.Add(childNode.InnerText);
                break;

            case k_relicWraithDemonBrandNameTag:
                brandName = childNode.InnerText;
                break;

            case k_relicWraithDemonBrandLevelTag:
                brandLevel = Convert.ToInt32(childNode.InnerText);
                break;

            case k_relicWraithDemonBrandColorTag:
                brandColor = Convert.ToInt32(childNode.InnerText);
                break;

            case k_relicWraithDemonBrandBoonTag:
                // The first boon fills boon1 and any later one goes to boon2, so a third boon
                // replaces the second.
                if (boon1 == string.Empty)
                {
                    boon1 = childNode.InnerText;
                }
                else
                {
                    boon2 = childNode.InnerText;
                }
                break;

            case k_relicWraithDemonBrandBaneTag:
                bane = childNode.InnerText;
                break;

            case k_relicWraithDemonBrandConditionTag:
                condition = childNode.InnerText;
                break;

            case k_relicWraithDemonBrandRequirementTag:
                requirement = childNode.InnerText;
                break;
            }
        }

        // The demon is configured only when it has attributes, an ability set and a damageable
        // component.
        if (demon != null && demon.attributes != null && demon.abilitySet != null && demon.damageable != null)
        {
            // Initialize runs before the level, modifier and abilities are set so that it does not
            // overwrite them.
            demon.Initialize();

            // Demon level is the smaller of the saved level and the cap. Example: saved 30 with
            // cap 25 gives 25, and saved 12 gives 12.
            if (displayLevel < adjustedLevel)
            {
                demon.attributes.currentLevel = displayLevel;
            }
            else
            {
                demon.attributes.currentLevel = adjustedLevel;
            }

            if (modifier != null)
            {
                modifier.Apply(demon, true, false);
            }
            // Clears the prefab's own abilities so the demon has only those listed in the ghost
            // data.
            demon.abilitySet.ClearAllLearnedAbilities();
            foreach (string abilityName in demonAbilities)
            {
                GameObject demonAbilityGO = Resources.Load("Prefabs/Ability/" + abilityName) as GameObject;
                if (demonAbilityGO != null)
                {
                    demon.abilitySet.AddAbility(demonAbilityGO.GetComponent<Ability>());
                }
            }
            // Allocation and damageable values are refreshed after level, modifier and abilities
            // change.
            demon.attributes.ResetAllocation();
            demon.damageable.UpdateFromAttributes();

            if (brandName != null)
            {
                // Demon brands are built like the wraith's, but the level is capped at
                // adjustedLevel rather than the player's level. Empty modifier names are skipped.
                GameObject brandGameObject = null;
                Brand      brand           = null;
                brandGameObject = Resources.Load("Prefabs/Brand/" + brandName) as GameObject;
                if (brandGameObject != null)
                {
                    brand = (UnityEngine.Object.Instantiate(brandGameObject) as GameObject).GetComponent<Brand>();
                }
                if (brand != null)
                {
                    brand.alternateColor = brandColor;
                    if (brandLevel < adjustedLevel)
                    {
                        brand.level = brandLevel;
                    }
                    else
                    {
                        brand.level = adjustedLevel;
                    }
                    if (boon1 != string.Empty)
                    {
                        brand.LoadModifier("BrandModifier/Boon/" + boon1);
                    }
                    if (boon2 != string.Empty)
                    {
                        brand.LoadModifier("BrandModifier/Boon/" + boon2);
                    }
                    if (bane != string.Empty)
                    {
                        brand.LoadModifier("BrandModifier/Bane/" + bane);
                    }
                    if (condition != string.Empty)
                    {
                        brand.LoadModifier("BrandModifier/Condition/" + condition);
                    }
                    if (requirement != string.Empty)
                    {
                        brand.LoadModifier("BrandModifier/Requirement/" + requirement);
                    }
                    brand.InitializeLate();
                    demon.brandable.ApplyBrand(brand);
                    // Removes the temporary brand instance once it has been applied to the demon.
                    GameObject.DestroyImmediate(brand.gameObject);
                }
            }
        }

        AddToStable(demon);
    }

    // ISavable interface! ///////////////////////////////////////////////////
    public override void LoadFromXmlNode(XmlNode node)
    {
        // Reads this class's four fields, then lets the base class read the same node for its own
        // data.
        foreach (XmlNode childNode in node.ChildNodes)
        {
            switch (childNode.Name)
            {
            case "playerName":
                m_playerName = childNode.InnerText;
                break;

            case "ghostId":
                m_ghostId = Convert.ToInt32(childNode.InnerText);
                break;

            case "killCount":
                m_killCount = Convert.ToInt32(childNode.InnerText);
                break;

            case "spawnCount":
                m_spawnCount = Convert.ToInt32(childNode.InnerText);
                break;
            }
        }

        base.LoadFromXmlNode(node);
    }

    public override XmlNode SaveToXmlNode(XmlDocument document)
    {
        // The base node is built first, and these four elements are appended to it. Their names
        // must match the cases in LoadFromXmlNode. The raw m_playerName is saved, not the filtered
        // properName.
        XmlNode ret = base.SaveToXmlNode(document);

        XmlUtility.AddInnerTextNode(ret, "playerName", m_playerName);
        XmlUtility.AddInnerTextNode(ret, "ghostId",    m_ghostId.ToString());
        XmlUtility.AddInnerTextNode(ret, "killCount",  m_killCount.ToString());
        XmlUtility.AddInnerTextNode(ret, "spawnCount", m_spawnCount.ToString());

        return ret;
    }
}
