/*
 * Marks every cell of the active level as remembered in a single call, without any message or
 * effect.
 */
using UnityEngine;

public class RevealLevelResult : Result
{
	public RevealLevelResult()
	{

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
		Demon.activeLevel.RememberAllCells();

		return true;
	}
}
