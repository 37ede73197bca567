/*
 * Creates a randomly chosen simple brand from the target character's brand modifier lists and
 * level and adds it to the source's inventory, finishing in one call.
 */
using UnityEngine;

public class CreateBrandResult : Result
{
	protected Entity m_source;

	protected Entity m_target;

	public override bool forceNextFrame => false;

	public override bool heavy => false;

	public override bool requiresPlayerInput => false;

	public CreateBrandResult(Entity source, Entity target)
	{
		m_source = source;
		m_target = target;
	}

	public override bool Process()
	{
		Character character = m_target as Character;
		// Targets that are not Characters, or that have no attributes, produce nothing.
		if (character == null || character.attributes == null)
		{
			return true;
		}
		if (m_source is Player)
		{
			MessageLog.AddMessage(GrammarUtility.CreateActionMessage(m_source, null, "create", " a brand!"), MessageColor.VeryGood);
		}
		// Unity's integer Random.Range excludes its maximum, so this picks one of prefabs
		// SimpleBrand1 to SimpleBrand7.
		int brandNumber = Random.Range(1, 8);
		Brand brand = ((GameObject)Object.Instantiate((GameObject)Resources.Load("Prefabs/Brand/SimpleBrand" + brandNumber))).GetComponent<Brand>();
		brand.InitializeWithLists(character.passedModifier.brandModifierLists, character.attributes.currentLevel);
		brand.SetVisibilityLevel(VisibilityLevel.OutOfSight);
		MessageLog.AddMessage(GrammarUtility.CreateActionMessage(m_source, brand, "gain", "!"), MessageColor.VeryGood);
		m_source.inventory.AddItem(brand);
		return true;
	}
}
