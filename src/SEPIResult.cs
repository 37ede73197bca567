/*
 * Grants the player a credits reward scaled by character level, queued as a message result
 * followed by a currency result. Nothing is queued when the player has no attributes.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class SEPIResult : Result {

    public SEPIResult()
	{
    }

	public override bool forceNextFrame
	{
		get { return false; }
	}

	public override bool heavy
	{
		get { return true; }
	}

	public override bool requiresPlayerInput
	{
		get { return false; }
	}

	public override bool Process()
	{
        if (Demon.player.attributes != null)
        {
            Demon.QueueResult(new MessageResult("Your relic receives Credits from S.E.P.I.!", MessageColor.VeryGood));
            // Unity's integer Random.Range excludes its upper bound, so at level 5 the range is
            // 100 to 140 and the grant is 100 to 139.
            Demon.QueueResult(new AddCurrencyResult(Demon.player, Random.Range(20 * Demon.player.attributes.currentLevel, 28 * Demon.player.attributes.currentLevel)));
        }
		return true;
	}

}
