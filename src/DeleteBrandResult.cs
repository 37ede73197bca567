/*
 * Deletes the carried brand at a given index from the target's inventory, logging its name first.
 */
using UnityEngine;

public class DeleteBrandResult : Result
{
	protected Entity m_source;

	protected Entity m_target;

	protected int m_deleteIndex;

	public override bool forceNextFrame => true;

	public override bool heavy => true;

	public override bool requiresPlayerInput => false;

	public DeleteBrandResult(Entity source, Entity target, int deleteIndex)
	{
		m_source = source;
		m_target = target;
		m_deleteIndex = deleteIndex;
	}

	public override bool Process()
	{
		// The name is read before the deletion, since afterwards the index may point to another
		// brand or to none.
		MessageLog.AddMessage("You delete " + m_target.inventory.carriedBrands[m_deleteIndex].messageName + ".", MessageColor.Normal);
		m_target.inventory.DeleteBrandByIndex(m_deleteIndex);
		return true;
	}
}
