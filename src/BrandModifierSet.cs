/*
 * Keeps four weighted pools of modifier prefabs (boons, banes, conditions and requirements) on a
 * static instance that Awake sets. Each Find*ForBrand call passes one pool to
 * FindCompatibleModForBrand. That method keeps drawing from the pool, handing over the prefabs
 * rejected so far, and asks the brand whether each candidate fits. It returns a fresh instance of
 * the first one that does. The static finders need Awake to have run first, because m_instance
 * starts as null.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class BrandModifierSet : MonoBehaviour
{
    protected static BrandModifierSet m_instance = null;

    public WeightedList m_boons;
    public WeightedList m_banes;
    public WeightedList m_conditions;
    public WeightedList m_requirements;

    protected void Awake()
    {
        // The last instance to run Awake replaces any earlier one.
        m_instance = this;
    }

    public static BrandBoon FindBoonForBrand(Brand brand)
    {
        // The `as` cast gives null if the drawn prefab's modifier is not a BrandBoon; the same
        // holds for the other three finders.
        return FindCompatibleModForBrand(brand, m_instance.m_boons) as BrandBoon;
    }

    public static BrandBane FindBaneForBrand(Brand brand)
    {
        return FindCompatibleModForBrand(brand, m_instance.m_banes) as BrandBane;
    }

    public static BrandCondition FindConditionForBrand(Brand brand)
    {
        return FindCompatibleModForBrand(brand, m_instance.m_conditions) as BrandCondition;
    }

    public static BrandRequirement FindRequirementForBrand(Brand brand)
    {
        return FindCompatibleModForBrand(brand, m_instance.m_requirements) as BrandRequirement;
    }

    //returns a modifier instance rather than a prefab
    public static BrandModifier FindCompatibleModForBrand(Brand brand, WeightedList modifierList)
    {
        // Prefabs the brand has refused, handed to SelectFromList on every draw.
        List<GameObject> rejectionList = new List<GameObject>(10);

        //this needs to be probabilistically impossible to reach
        while (rejectionList.Count < 50)
        {
            List<GameObject> failTypeSelection = modifierList.SelectFromList(rejectionList);

            if (failTypeSelection == null ||
                failTypeSelection.Count == 0 ||
                failTypeSelection[0] == null)
            {
                //there's nothing left, none of the remaining modifiers were compatible
                return null;
            }

            GameObject typeSelection = failTypeSelection[0];
            BrandModifier proposedModifier = typeSelection.GetComponent<BrandModifier>();

            if (brand.IsModifierCompatiable(proposedModifier))
            {
                // Instantiate clones the prefab's GameObject and returns the matching component.
                // The caller therefore owns a separate copy, and the pooled prefab is left
                // unchanged.
                BrandModifier newModifier = Instantiate(proposedModifier);
                return newModifier;
            }
            else
            {
                // Each refusal grows the list, so the loop makes at most 50 draws before it stops.
                rejectionList.Add(typeSelection);
            }
        }
        // Reached only after 50 refusals.
        return null;
    }
}
