/*
 * Movement effect that sends the player through a portal on the targeted cell. Its AI score is
 * always 0. Process acts only when the target is the player and the cell at targetPosition holds a
 * portal, queuing a PortalResult from the source; otherwise nothing happens.
 */
using UnityEngine;

[AddComponentMenu("Effect/Portal Effect")]
public class PortalEffect : Effect {
	
	public override bool aggro { get { return false; } }
	public override bool buffing { get { return false; } }
	public override bool damaging { get { return false; } }
	public override bool debuffing { get { return false; } }
	public override bool directlyDamaging { get { return false; } }
	public override bool helpful { get { return false; } }
	public override bool hostile { get { return false; } }
	public override bool movement { get { return true; } }
	public override bool restorative { get { return false; } }
	
	public override int EvaluateForAi(
		Entity source,
		ActiveAbility sourceAbility,
		Entity target,
		IVector2 targetPosition,
		int attenuation,
		int parameter )
	{
		// Will always be treated as part of compound effect if it's on ability
		return 0;
	}
	
	public override void Process(
		Entity source,
		ActiveAbility sourceAbility,
		Entity target,
		IVector2 targetPosition,
		int attenuation,
		int parameter )
	{
		if (target != Demon.player)
			return;
		
		// The cell comes from targetPosition, not from the target's own position.
		Portal portal = Demon.activeLevel.GetCell(targetPosition).portal;
		if (portal != null)
			Demon.QueueResult( new PortalResult( source, portal ) );
	}
}
