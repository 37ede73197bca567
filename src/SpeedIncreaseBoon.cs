/*
 * A boon that adds a percentage speed bonus, growing with brand level and total boon strength. Its
 * fitness is a flat 75 for any entity. It refuses any speed decrease bane and both the low and
 * high speed requirements.
 */
using System.Collections.Generic;

public class SpeedIncreaseBoon : BrandBoon
{
    public override string syllable { get { return "Ra"; } }

    public override void AddEffects(Dictionary<BrandEffect, int> effects, int brandLevel, int boonStrength)
    {
        Brand.AddEffect(effects, BrandEffect.Speed, GetMagnitude(brandLevel, boonStrength));
    }

    public override int EvaluateForEntity(Entity targetEntity)
    {
        return 75;
    }

    public int GetMagnitude(int brandLevel, int totalBoonStrength)
    {
        // Integer math. Level 30 gives 8 + 6 = 14, and strength 150 then gives 14 × 150 / 100 =
        // 21, shown as +21%.
        int magnitude = 8 + brandLevel / 5;

        magnitude = magnitude * totalBoonStrength / 100;

        return magnitude;
    }

    public override bool _IsModifierCompatiable(BrandModifier proposedModifier)
    {
        SpeedDecreaseBane speedDebuff = proposedModifier as SpeedDecreaseBane;
        if (speedDebuff != null)
        {
            return false;
        }

        LowSpeedRequirement lowSpeedReq = proposedModifier as LowSpeedRequirement;
        if (lowSpeedReq != null)
        {
            return false;
        }
        HighSpeedRequirement highSpeedReq = proposedModifier as HighSpeedRequirement;
        if (highSpeedReq != null)
        {
            return false;
        }
        return true;
    }

    public override string GetDescriptionString(int brandLevel, int totalBoonStrength)
    {
        int magnitude = GetMagnitude(brandLevel, totalBoonStrength);
        return "Speed: +" + magnitude + "%";
    }
}
