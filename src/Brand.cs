/*
 * Builds a brand item from up to five modifiers, chosen at random or loaded, and derives a
 * hyphenated name and a boon strength from them. The caps are two boons and one each of bane,
 * condition and requirement. Each modifier is parented to the brand's transform and added to
 * m_modifiers and to the typed list for its type. UpdateProperName and UpdateBoonStrength must run
 * after the lists change, and the initialization and load methods here do so. GetEffects,
 * UsableByEntity and WriteToTextArea read these lists with m_level and m_boonStrength, and
 * SaveToXmlNode writes each modifier as an asset path that LoadModifier turns back into an
 * instance.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using UnityEngine;

public class Brand : Item
{
    /// <summary>
    /// Percent chances: Random.Range(1,101) on ints yields 1 to 100, so a roll at or below 30
    /// succeeds 30 times in 100.
    /// </summary>
    protected const int k_secondBoonChance = 30;
    protected const int k_doubleBoonPenalty = 30;

    protected const int k_baneChance = 30;

    protected const int k_conditionChance = 30;

    protected const int k_requirementChance = 30;

    /// <summary>
    /// Index into BrandMaterialSet's materials, chosen in Generate or copied when loading.
    /// </summary>
    protected int m_alternateColor = 0;
    protected int m_level = 0;

    /// <summary>
    /// Percentage scale where 100 is unmodified strength; UpdateBoonStrength recomputes it from
    /// scratch, and it is passed to each modifier's effect and text methods.
    /// </summary>
    protected int m_boonStrength = 100;

    /// <summary>
    /// Holds every modifier in the order added, which fixes the order of name syllables, effects
    /// and saved paths; the four typed lists hold the same objects split by type.
    /// </summary>
    protected List<BrandModifier> m_modifiers = new List<BrandModifier>();
    protected List<BrandBoon> m_boons = new List<BrandBoon>();
    protected List<BrandBane> m_banes = new List<BrandBane>();
    protected List<BrandCondition> m_conditions = new List<BrandCondition>();
    protected List<BrandRequirement> m_requirements = new List<BrandRequirement>();

    /// <summary>
    /// Setting the color re-applies the material at once, so a loaded or copied color also updates
    /// the renderer.
    /// </summary>
    public int alternateColor { get { return m_alternateColor; } set { m_alternateColor = value; UpdateMaterial(); } }
    public List<BrandBane> banes { get { return m_banes; } }
    public List<BrandBoon> boons { get { return m_boons; } }
    public int boonStrength { get { return m_boonStrength; } }
    public List<BrandCondition> conditions { get { return m_conditions; } }
    /// <summary>
    /// Nine below the stored level, e.g. a level of 10 displays as 1.
    /// </summary>
    public int displayLevel { get { return level - 9; } }
    public int level { get { return m_level; } set { m_level = value; } }
    public List<BrandRequirement> requirements { get { return m_requirements; } }
    public List<BrandModifier> modifiers { get { return m_modifiers; } }


    //Helper function I can call anywhere to add a value to an existing effect total, or create a new one with that total if it doesn't yet exist
    public static void AddEffect(Dictionary<BrandEffect,int> effects, BrandEffect newEffect, int value)
    {
        // Sums into an existing key, so a total of 5 plus a value of 3 leaves 8; a new key starts
        // at the value given.
        if (effects.ContainsKey(newEffect))
        {
            effects[newEffect] += value;
        }
        else
        {
            effects.Add(newEffect, value);
        }
    }

    //Adds up all of our boon's bonuses to our boon strength
    protected void UpdateBoonStrength()
    {
        // Reset before compounding so repeated calls don't stack on the previous result.
        m_boonStrength = 100;

        foreach (BrandModifier modifier in m_modifiers)
        {
            // Each bonus compounds on the running total with integer division: bonuses of 50 and
            // 50 give 100, then 150, then 225.
            m_boonStrength += m_boonStrength * modifier.boonBonus / 100;
        }

        // Two boons lose 30 percent of the total: 225 becomes 225 - 6750/100 = 158.
        if (m_boons.Count >= 2)
        {
            m_boonStrength -= m_boonStrength * 30 / 100;
        }

        //Soft cap to prevent totally unstoppable brands
        if (m_boonStrength > 250)
        {
            // Excess over 250 is halved, then excess over 175 is halved again: a total of 300
            // drops to 275 and then to 225.
            m_boonStrength -= (m_boonStrength - 250) / 2;
        }

        // This second cap applies on its own too, so any value between 175 and 250 also loses half
        // its excess.
        if (m_boonStrength > 175)
        {
            m_boonStrength -= (m_boonStrength - 175) / 2;
        }
    }

    public void Generate()
    {
        // Goes through the property so the new material is applied immediately.
        alternateColor = UnityEngine.Random.Range(0, BrandMaterialSet.GetMaterialCount());

        // Generated brands take the player's current level; callers needing another level set it
        // afterwards, as InitializeWithLists does.
        m_level = Demon.player.attributes.currentLevel;

        // A brand with no boons always gets a first boon attempt; only a null result from the set
        // leaves it boonless.
        if (m_boons.Count == 0)
        {
            BrandBoon newBoon = null;
            newBoon = BrandModifierSet.FindBoonForBrand(this);
            if (newBoon != null)
            {
                m_boons.Add(newBoon);
                newBoon.transform.parent = transform;
                m_modifiers.Add(newBoon);
            }
        }
        // Runs after the first boon was added, so a brand that started empty can reach two boons;
        // one already holding two skips the roll.
        if (m_boons.Count <= 1 && UnityEngine.Random.Range(1,101) <= k_secondBoonChance)
        {
            BrandBoon newBoon = null;
            newBoon = BrandModifierSet.FindBoonForBrand(this);
            if (newBoon != null)
            {
                m_boons.Add(newBoon);
                newBoon.transform.parent = transform;
                m_modifiers.Add(newBoon);
            }
        }

        // Each remaining type is rolled only if its slot is empty, so modifiers preset by
        // InitializeWithLists are kept and not doubled.
        if (m_banes.Count == 0)
        {
            BrandBane newBane = null;
            if (UnityEngine.Random.Range(1,101) <= k_baneChance)
            {
                newBane = BrandModifierSet.FindBaneForBrand(this);
                if (newBane != null)
                {
                    m_banes.Add(newBane);
                    newBane.transform.parent = transform;
                    m_modifiers.Add(newBane);
                }
            }
        }

        if (m_conditions.Count == 0)
        {
            BrandCondition newCondition = null;
            if (UnityEngine.Random.Range(1, 101) <= k_conditionChance)
            {
                newCondition = BrandModifierSet.FindConditionForBrand(this);
                if (newCondition != null)
                {
                    m_conditions.Add(newCondition);
                    newCondition.transform.parent = transform;
                    m_modifiers.Add(newCondition);
                }
            }
        }

        if (m_requirements.Count == 0)
        {
            BrandRequirement newRequirement = null;
            if (UnityEngine.Random.Range(1, 101) <= k_requirementChance)
            {
                newRequirement = BrandModifierSet.FindRequirementForBrand(this);
                if (newRequirement != null)
                {
                    m_requirements.Add(newRequirement);
                    newRequirement.transform.parent = transform;
                    m_modifiers.Add(newRequirement);
                }
            }
        }

        // Both derived values are rebuilt last, after every list change above.
        UpdateProperName();
        UpdateBoonStrength();

        return;
    }

    public Dictionary<BrandEffect, int> GetEffects()
    {
        // A new dictionary per call, so totals never carry over between calls.
        Dictionary<BrandEffect, int> effects = new Dictionary<BrandEffect, int>();

        foreach (BrandModifier modifier in m_modifiers)
        {
            // Each modifier gets the brand's level and the boon strength computed by
            // UpdateBoonStrength.
            modifier.AddEffects(effects, m_level, m_boonStrength);
        }

        return effects;
    }

    //Checks whether the brand has a condition of that type
    public bool HasConditionOfType<T>() where T : BrandCondition
    {
        foreach (BrandCondition condition in m_conditions)
        {
            // The is test also matches subclasses of T.
            if (condition is T)
                return true;
        }

        return false;
    }

    public override void Initialize()
    {
        base.Initialize();
        // A fresh brand has no modifiers, so Generate fills every slot by its own rolls.
        Generate();
		
        return;
    }

	public void InitializeWithLists(List<WeightedList> modifierLists, int startingLevel)
	{
        base.Initialize();

        // A null list skips seeding and leaves everything to Generate.
        if (modifierLists != null)
        {
            foreach (WeightedList linkedWeightedList in modifierLists)
            {
                // Each weighted list yields at most one modifier; a null result adds nothing.
                BrandModifier newModifier = BrandModifierSet.FindCompatibleModForBrand(this,linkedWeightedList);
                if (newModifier != null)
                {
                    // A modifier of none of the four types still goes into m_modifiers below.
                    if (newModifier is BrandBoon)
                        m_boons.Add((newModifier as BrandBoon));
                    else if (newModifier is BrandBane)
                        m_banes.Add((newModifier as BrandBane));
                    else if (newModifier is BrandCondition)
                        m_conditions.Add((newModifier as BrandCondition));
                    else if (newModifier is BrandRequirement)
                        m_requirements.Add((newModifier as BrandRequirement));
                    newModifier.transform.parent = transform;
                    m_modifiers.Add(newModifier);
                }
            }
        }

        // Generate only fills slots the seeded modifiers left empty, then rebuilds the name and
        // boon strength.
        Generate();

        // Must come after Generate, which overwrites m_level with the player's level.
        level = startingLevel;
	}

    public void InitializeLate()
    {
        // Rebuilds the derived values from whatever the lists now hold.
        UpdateProperName();
        UpdateBoonStrength();
    }

    public void InitializeFromBrand(Brand originBrand)
    {
        // Generate isn't called, so the copy gets no random modifiers and keeps the origin's level
        // and color.
        base.Initialize();

        level = originBrand.level;
        alternateColor = originBrand.alternateColor;

        // Loads a new instance of each modifier from its prefab path rather than sharing the
        // origin's objects; Unity appends "(Clone)" to instantiated object names, so it is
        // stripped to recover the asset name. Modifiers of any other type are not copied.
        foreach (BrandModifier modifier in originBrand.modifiers)
        {
            if (modifier is BrandBoon)
                LoadModifier("BrandModifier/Boon/" + modifier.name.Replace("(Clone)",string.Empty));
            else if (modifier is BrandBane)
                LoadModifier("BrandModifier/Bane/" + modifier.name.Replace("(Clone)", string.Empty));
            else if (modifier is BrandCondition)
                LoadModifier("BrandModifier/Condition/" + modifier.name.Replace("(Clone)", string.Empty));
            else if (modifier is BrandRequirement)
                LoadModifier("BrandModifier/Requirement/" + modifier.name.Replace("(Clone)", string.Empty));
        }

        UpdateProperName();
        UpdateBoonStrength();
    }

    //Returns whether a proposed modifier will fit onto our brand, in terms of limits of one of each type and conflicts based on restrains of the proposed mod or any that have already been added
    public bool IsModifierCompatiable(BrandModifier proposedModifier)
    {
        // Caps match Generate's slots: two boons, one bane, one condition, one requirement.
        if (proposedModifier is BrandBoon && m_boons.Count >= 2)
        {
            return false;
        }
        if (proposedModifier is BrandBane && m_banes.Count >= 1)
        {
            return false;
        }
        if (proposedModifier is BrandCondition && m_conditions.Count >= 1)
        {
            return false;
        }
        if (proposedModifier is BrandRequirement && m_requirements.Count >= 1)
        {
            return false;
        }

        // Any modifier already added can veto the proposal through its own check; a brand with no
        // modifiers accepts anything within the caps.
        foreach (BrandModifier modifier in m_modifiers)
        {
            if (!modifier.IsModifierCompatiable(proposedModifier))
                return false;
        }

        return true;
    }

    public int GetRefineBrandCost(Summoner summoner)
    {
        int cost = 0;

        // Free when there is no summoner data or the brand is already at or above the summoner's
        // level.
        if (summoner == null || summoner.attributes == null || this.level >= summoner.attributes.currentLevel)
            return 0;

        int ffDifficulty = summoner.attributes.currentLevel - this.level;

        // Cost grows with both the level gap and the summoner's level: summoner level 12 and brand
        // level 10 give 2 * 12 + 4 = 28.
        cost = ffDifficulty * summoner.attributes.currentLevel;
        cost += 4;

        return cost;
    }

    public override void LoadFromXmlNode(XmlNode node)
    {
        // Initial capacity matches the five modifiers the caps allow; more paths still fit.
        List<string> loadQueue = new List<string>(5);

        // Unrecognized child nodes are ignored; Convert.ToInt32 throws on non-numeric text.
        foreach (XmlNode childNode in node.ChildNodes)
        {
            switch (childNode.Name)
            {
                case "alternateColor":
                    alternateColor = Convert.ToInt32(childNode.InnerText);
                    break;
                case "level":
                    level = Convert.ToInt32(childNode.InnerText);
                    break;
                //assign the respective brand modifier based on this path
                case "modifierAssetPath":
                    // Paths are only queued here and loaded after the base class has read the
                    // node.
                    loadQueue.Add(childNode.InnerText);
                    break;
            }
        }

        base.LoadFromXmlNode(node);

        foreach (string path in loadQueue)
        {
            // Paths load in document order, which is the order SaveToXmlNode wrote m_modifiers, so
            // the rebuilt name matches.
            LoadModifier(path);
        }

        UpdateProperName();
        UpdateBoonStrength();
    }

    public void LoadModifier(string modifierAssetPath)
    {
        // Saved paths are relative to the Prefabs folder under Resources.
        string completePath = "Prefabs/" + modifierAssetPath;
        BrandModifier newModifier = ((GameObject)Instantiate(Resources.Load<GameObject>(completePath))).GetComponent<BrandModifier>();
        newModifier.transform.parent = transform;

        // Added to the full list first, then to the first typed list it matches; one of no known
        // type stays only here. Name and strength are not rebuilt, so callers do that after their
        // last load.
        m_modifiers.Add(newModifier);

        BrandBoon tryAsBoon = newModifier as BrandBoon;
        // Unity objects convert to false when null, so a failed cast falls through to the next
        // type.
        if (tryAsBoon)
        {
            m_boons.Add(tryAsBoon);
            return;
        }

        BrandBane tryAsBane = newModifier as BrandBane;
        if (tryAsBane)
        {
            m_banes.Add(tryAsBane);
            return;
        }

        BrandCondition tryAsCondition = newModifier as BrandCondition;
        if (tryAsCondition)
        {
            m_conditions.Add(tryAsCondition);
            return;
        }

        BrandRequirement tryAsRequirement = newModifier as BrandRequirement;
        if (tryAsRequirement)
        {
            m_requirements.Add(tryAsRequirement);
            return;
        }
    }

    //Check whether the brand is currently equippable based on conditions and requirements
    public bool UsableByEntity(Entity targetEntity)
    {
        // Requirements are checked before conditions and the first failure returns false; a brand
        // with neither is always usable.
        foreach (BrandRequirement requirement in m_requirements)
        {
            if (!requirement.UsableByEntity(targetEntity,m_level))
                return false;
        }
        foreach (BrandCondition condition in m_conditions)
        {
            if (!condition.UsableByEntity(targetEntity,m_level))
                return false;
        }

        return true;
    }

    private void SaveModifierToXmlNode(XmlNode brandNode, BrandModifier modifier)
    {
        string modifierType = string.Empty;

        if (modifier is BrandBoon)
            modifierType = "Boon";
        else if (modifier is BrandBane)
            modifierType = "Bane";
        else if (modifier is BrandCondition)
            modifierType = "Condition";
        else if (modifier is BrandRequirement)
            modifierType = "Requirement";

        // Produces the same path shape that LoadModifier and InitializeFromBrand expect.
        string targetPath = "BrandModifier/" + modifierType + "/" + modifier.name.Replace("(Clone)", string.Empty);

        XmlUtility.AddInnerTextNode(brandNode, "modifierAssetPath", targetPath);
    }

    public override XmlNode SaveToXmlNode(XmlDocument document)
    {
        // Brand fields are appended to the node the base class creates.
        XmlNode brandNode = base.SaveToXmlNode(document);

        XmlUtility.AddInnerTextNode(brandNode, "alternateColor", m_alternateColor.ToString());

        XmlUtility.AddInnerTextNode(brandNode, "level", m_level.ToString());

        // One modifierAssetPath node per modifier, in list order.
        foreach (BrandModifier modifier in m_modifiers)
        {
            SaveModifierToXmlNode(brandNode, modifier);
        }

        return brandNode;
    }

    protected void UpdateMaterial()
    {
        // A brand without a renderer keeps its material untouched.
        if (GetComponent<Renderer>() != null)
        {
            GetComponent<Renderer>().material = BrandMaterialSet.GetMaterial(alternateColor);
        }
    }

    protected void UpdateProperName()
    {
        // Built fresh each time by joining syllables with hyphens: syllables "x", "y" and "z" give
        // "x-y-z", and no modifiers give an empty name.
        m_properName = string.Empty;

        foreach (BrandModifier modifier in m_modifiers)
        {
            m_properName += modifier.syllable;

            // Comparing against the last list element keeps a trailing hyphen off.
            if (modifier != m_modifiers[m_modifiers.Count - 1])
                m_properName += "-";
        }
    }

    //Writes some text representing the brand to the specified textarea
    public void WriteToTextArea(TextArea targetArea, Character brandHolder = null)
    {
        // After each entry the cursor returns to this column with y one lower, so every entry
        // starts on its own line.
        IVector2 startPosition = new IVector2(targetArea.cursorPosition.x, targetArea.cursorPosition.y - 1);
        
        // The header appears only when there is something to list under it.
        if (m_conditions.Count > 0 || m_requirements.Count > 0)
        {
            targetArea.SetTextColor(TextArea.k_highlightTextColor);
            targetArea.Write("Requirements:");
            targetArea.MoveCursor(startPosition);
            startPosition.y -= 1;
        }
        foreach (BrandRequirement requirement in m_requirements)
        {
            // Requirements and conditions receive the holder themselves and decide their own
            // display.
            requirement.WriteToTextArea(targetArea, m_level, m_boonStrength, brandHolder);
            targetArea.MoveCursor(startPosition);
            startPosition.y -= 1;
        }
        foreach (BrandCondition condition in m_conditions)
        {
            condition.WriteToTextArea(targetArea, m_level, m_boonStrength, brandHolder);
            targetArea.MoveCursor(startPosition);
            startPosition.y -= 1;
        }

        // The effects header is always written, even for a brand with no boons or banes.
        targetArea.SetTextColor(TextArea.k_highlightTextColor);
        targetArea.Write("Effects:");
        targetArea.MoveCursor(startPosition);
        startPosition.y -= 1;

        //If a character has been passed in as the person wielding the exorcism brand, write the brand to show whether its bonuses are active or not
        bool activeBrand = true;
        if (brandHolder != null)
        {
            // Without a holder, boons and banes are written as active.
            activeBrand = this.UsableByEntity(brandHolder);
        }
        foreach (BrandBoon boon in m_boons)
        {
            boon.WriteToTextArea(targetArea, m_level, m_boonStrength, activeBrand);
            targetArea.MoveCursor(startPosition);
            startPosition.y -= 1;
        }
        foreach (BrandBane bane in m_banes)
        {
            bane.WriteToTextArea(targetArea, m_level, m_boonStrength, activeBrand);
            targetArea.MoveCursor(startPosition);
            startPosition.y -= 1;
        }
    }
}
