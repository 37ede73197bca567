/*
 * Refines one carried brand of the target: it announces the refinement, sets the brand's level to
 * the source's current level, then re-initializes the brand. The message quotes the source's
 * display level, while the stored value is the current level.
 */
using UnityEngine;

public class RefineBrandResult : Result
{
	protected Entity m_source;
	protected Entity m_target;
	protected int m_refineIndex;

	public RefineBrandResult(Entity source, Entity target, int refineIndex)
	{
		m_source = source;
		m_target = target;
		m_refineIndex = refineIndex;
	}

	public override bool forceNextFrame
	{
		get
		{
			return true;
		}
	}

	public override bool heavy
	{
		get
		{
			return true;
		}
	}

	public override bool requiresPlayerInput
	{
		get
		{
			return false;
		}
	}

	public override bool Process()
	{
		// m_refineIndex must be a valid index into carriedBrands; both messages are logged before
		// the level changes.
		MessageLog.AddMessage("You refine " + m_target.inventory.carriedBrands[m_refineIndex].messageName + "!", MessageColor.VeryGood);
		MessageLog.AddMessage("" + m_target.inventory.carriedBrands[m_refineIndex].messageName + " is now level " + m_source.attributes.displayLevel + "!", MessageColor.VeryGood);

		// The level is stored before InitializeLate, so initialization sees the new value.
		m_target.inventory.carriedBrands[m_refineIndex].level = m_source.attributes.currentLevel;
		m_target.inventory.carriedBrands[m_refineIndex].InitializeLate();

		return true;
	}
}
