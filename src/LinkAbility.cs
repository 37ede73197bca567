/*
 * A direct-targeted ability usable only on a cell containing an entity whose captureable reports
 * NoProblem and which is not already the player's capture target.
 */
using UnityEngine;

[AddComponentMenu("Ability/Link Ability")]
public class LinkAbility : DirectAbility
{
	protected override bool CanUseExtraChecks(Entity source, Cell targetCell, int parameter = -1, bool debugMessages = false)
	{
		bool captureablePresent = false;
		foreach (Entity entity in targetCell.entities)
		{
			// An entity already set as Demon.player.captureTargetEntity does not count, even when
			// its validity is NoProblem.
			if (entity.captureable != null && entity.captureable.valid == CaptureValidityResult.NoProblem && entity != Demon.player.captureTargetEntity)
			{
				captureablePresent = true;
				break;
			}
		}
		if (!captureablePresent)
		{
			if (debugMessages)
				Debug.LogError("Ability.CanUseExtraChecks: " + this.name + " must target a cell with a captureable entity.");
			return false;
		}
		return true;
	}
}
