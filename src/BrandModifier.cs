/*
 * Defines the shared contract for brand modifiers: a syllable, a boon bonus, a contribution to the
 * effect table, a description, a fitness score for an entity, a usability test and a two-stage
 * compatibility check. By default a modifier adds no effects, scores 0 and is always usable. It is
 * also compatible with anything except another modifier of exactly the same type.
 */
using System.Collections.Generic;
using UnityEngine;

public abstract class BrandModifier : MonoBehaviour
{
    public abstract string syllable { get; }

    public virtual int boonBonus { get { return 0; } }

    public virtual void AddEffects(Dictionary<BrandEffect, int> effects, int brandLevel, int boonStrength) { }

    public abstract string GetDescriptionString(int brandLevel, int totalBoonStrength);

    public virtual int EvaluateForEntity(Entity targetEntity) { return 0; }

    /// <summary>
    /// Rejects duplicates through IsModifierIdentical first, then defers to the
    /// _IsModifierCompatiable hook. The subclasses shown override the hook, not this method, so the
    /// duplicate check still runs for them.
    /// </summary>
    public virtual bool IsModifierCompatiable(BrandModifier proposedModifier)
    {
        if (IsModifierIdentical(proposedModifier))
        {
            return false;
        }

        if (!_IsModifierCompatiable(proposedModifier))
        {
            return false;
        }

        return true;
    }

    public virtual bool _IsModifierCompatiable(BrandModifier proposedModifier)
    {
        return true;
    }

    public virtual bool IsModifierIdentical(BrandModifier proposedModifier)
    {
        //this must be a proper type comparison, can't use _IsModifierCompatiable
        if (this.GetType() == proposedModifier.GetType())
        {
            return true;
        }
        return false;
    }

    public virtual bool UsableByEntity(Entity targetEntity, int brandLevel)
    {
        return true;
    }

    /// <summary>
    /// BrandCondition calls this after writing its marker; every other caller gets only the
    /// description text.
    /// </summary>
    public void _WriteToTextArea(TextArea targetArea, int brandLevel, int totalBoonStrength)
    {
        targetArea.Write(this.GetDescriptionString(brandLevel, totalBoonStrength));
    }
}
