/// <summary>
/// Lets the player trade primary stat levels for unspent bonus points stored in
/// attributes.bonusPoints. The log then tells the player where to spend them, or reports that
/// nothing changed.
/// </summary>
public class AlterSelfResult : Result
{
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

    /// <summary>
    /// Every stat (None is no stat) drops toward a floor of 1, losing at most 10, and everything removed
    /// becomes bonus points. Example: bases 15 and 4 give 10 + 3 = 13 points, leaving 5 and 1.
    /// </summary>
    public override bool Process()
    {
        int bonusPoints = 0;
        // Enum.GetValues visits every PrimaryStat member, so a newly added stat is included in the
        // trade automatically.
        foreach (PrimaryStat primaryStat in System.Enum.GetValues(typeof(PrimaryStat)))
        {
            if (primaryStat == PrimaryStat.None)
            {
                continue;
            }
            int primaryStatBase = Demon.player.attributes.GetPrimaryStatBase(primaryStat);
            // A base of exactly 10 takes the else branch and yields 9 points, one fewer than a
            // base of 11.
            if (primaryStatBase > 10)
            {
                bonusPoints += 10;
                Demon.player.attributes.AdjustPrimaryStat(primaryStat, -10);
            }
            else
            {
                // A base already at 1 adds 0 points; a base below 1 adds a negative share and is
                // raised to 1.
                bonusPoints += primaryStatBase - 1;
                Demon.player.attributes.AdjustPrimaryStat(primaryStat, (primaryStatBase - 1) * -1);
            }
        }
        // When every stat is already at 1 the total is 0, and only the "no change" line is logged.
        if (bonusPoints > 0)
        {
            Demon.player.attributes.bonusPoints += bonusPoints;
            MessageLog.AddMessage("You suddenly feel drained, yet full of new potential!", MessageColor.Good);
            MessageLog.AddMessage("You gain " + bonusPoints + " bonus point(s)!", MessageColor.VeryGood);
            MessageLog.AddMessage("You can spend these points using the Level Up Transmutation.", MessageColor.Tutorial);
        }
        else
        {
            MessageLog.AddMessage("Oddly, you don't feel all that different.", MessageColor.Miss);
        }
        return true;
    }
}
