/*
 * A condition met when current stamina is above 50, with a boon bonus of 25. Its fitness score
 * starts at 70 and falls as the entity's stamina costs grow. It refuses max-SP boons and banes,
 * the no-active-abilities requirement and a zero-intensity maximum SP cost requirement.
 */
using UnityEngine;

public class HighStaminaCondition : BrandCondition
{
    public override int boonBonus { get { return 25; } }

    public override string syllable { get { return "Fre"; } }

    public override int EvaluateForEntity(Entity targetEntity)
    {
        int score = 70; //by default it's likely to succeed
        if (targetEntity.abilitySet != null)
        {
            // A cost of 5 or less leaves the score at 70; a cost of 20 gives 70 − 20 = 50.
            if (targetEntity.abilitySet.baseMaximumStaminaCost > 5)
            {
                score -= targetEntity.abilitySet.baseMaximumStaminaCost;
            }
        }
        return score;
    }

    public override bool _IsModifierCompatiable(BrandModifier proposedModifier)
    {
        if (proposedModifier is MaxSPIncreaseBoon ||
            proposedModifier is MaxSPDecreaseBane ||
            proposedModifier is NoActiveAbilitiesRequirement)
        {
            return false;
        }
        MaximumSPCostRequirement maxSPReq = proposedModifier as MaximumSPCostRequirement;
        if (maxSPReq != null &&
            maxSPReq.intensity == MaximumSPCostRequirement.Intensity.Zero)
        {
            return false;
        }
        return true;
    }

    public override bool UsableByEntity(Entity targetEntity, int brandLevel)
    {
        if (targetEntity.abilitySet == null)
        {
            return false;
        }
        // Exactly 50 fails here, while LowStaminaCondition passes at 50 or below. For an entity
        // with an ability set, exactly one of the two holds.
        if (targetEntity.abilitySet.stamina <= 50)
        {
            return false;
        }
        return true;
    }

    public override string GetDescriptionString(int brandLevel, int totalBoonStrength)
    {
        return "SP above 50";
    }
}
