/*
 * Copies the target's brand into the summoner's inventory. The brand's prefab is loaded from
 * Resources by the brand's name and instantiated. The copy is then initialized from the original,
 * set out of sight, and added with a scan message. Nothing happens without an inventory or a
 * brand.
 */
using UnityEngine;

public class ScanBrandResult : Result
{
	protected Summoner m_source;
	protected Entity m_target;

	public ScanBrandResult(Summoner source, Entity target)
	{
		m_source = source;
		m_target = target;
	}

	public override bool forceNextFrame
	{
		get
		{
			return false;
		}
	}

	public override bool heavy
	{
		get
		{
			return false;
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
		if (m_source.inventory != null && m_target.brandable != null && m_target.brandable.brand != null)
		{
			Brand brand = m_target.brandable.brand;

			// Instantiated Unity objects carry a "(Clone)" suffix. Stripping it recovers the
			// prefab name, so Spark(Clone) loads Prefabs/Brand/Spark.
			string prefabPath = "Prefabs/Brand/" + brand.name.Replace("(Clone)", string.Empty);
			Brand clone = ((GameObject)MonoBehaviour.Instantiate(Resources.Load(prefabPath))).GetComponent<Brand>();
			clone.InitializeFromBrand(brand);
			clone.SetVisibilityLevel(VisibilityLevel.OutOfSight);

			MessageLog.AddMessage(GrammarUtility.CreateActionMessage(m_source, m_target, "scan", "...", string.Empty, "brand"), MessageColor.Normal);
			MessageLog.AddMessage(GrammarUtility.CreateActionMessage(m_source, clone, "gain a copy of", "!", string.Empty, string.Empty), MessageColor.VeryGood);

			m_source.inventory.AddItem(clone, false);
		}

		return true;
	}
}
