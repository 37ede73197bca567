/*
 * A direct-targeted ability that needs a cell holding a captureable entity other than the player's
 * capture target; it accepts more validity results than a strict NoProblem test.
 */
using UnityEngine;

[AddComponentMenu("Ability/Recruit Offering Ability")]
public class RecruitOfferingAbility : DirectAbility
{
	protected override bool CanUseExtraChecks(Entity source, Cell targetCell, int parameter = -1, bool debugMessages = false)
	{
		bool captureablePresent = false;
		foreach (Entity entity in targetCell.entities)
		{
			if (entity.captureable != null && entity != Demon.player.captureTargetEntity)
			{
				CaptureValidityResult validity = entity.captureable.valid;
				// Only Distrust, OtherSummoner and AlreadyHave reject an entity, so NoProblem and
				// any other result qualify.
				if (validity != CaptureValidityResult.Distrust && validity != CaptureValidityResult.OtherSummoner && validity != CaptureValidityResult.AlreadyHave)
				{
					captureablePresent = true;
					break;
				}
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
