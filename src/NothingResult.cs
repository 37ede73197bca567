/*
 * Processing logs a fixed "Nothing happens." message in the normal color and reports completion in
 * the same call. It never forces a frame, is not heavy and needs no player input.
 */
using UnityEngine;

public class NothingResult : Result
{
    public NothingResult()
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
        MessageLog.AddMessage("Nothing happens.", MessageColor.Normal);

        return true;
    }
}
