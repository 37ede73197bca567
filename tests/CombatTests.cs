using System.Linq;
using Xunit;

/// <summary>Fights, each run from the start command with typed keys.</summary>
public class CombatTests
{
  [Fact]
  public void MonstersAreSpawnedFromTheTablesAndComeToAttack()
  {
    using HostSession game = new HostSession();
    game.NewGame();
    game.Type("shift+S");
    Assert.Contains(game.SavedPositions().Keys, path => path == "Character/Hellhound" || path == "Character/Wisp");
    game.ExploreUntilSeen("hw");
    for (int turn = 0; turn < 30 && !game.Screen.Contains(" hits "); turn++)
    {
      if (!game.Acknowledge())
      {
        game.Type("Period");
      }
    }
    Assert.Matches("The (hellhound|wisp) hits", game.Screen);
  }

  [Fact]
  public void KillingAMonsterByBumpingGivesExperienceAndALevel()
  {
    using HostSession game = new HostSession();
    game.NewGame();
    game.Type("shift+S");
    int wisps = game.SavedPositions().Keys.Count(path => path == "Character/Wisp");
    game.Hunt('w', "You reach Level 2!");
    game.Acknowledge();
    Assert.Contains(" 2 Bob ", game.Screen);
    Assert.Contains("You kill the wisp!!", game.Type("F12"));
    game.Type("Escape");
    game.Type("shift+S");
    Assert.True(game.SavedPositions().Keys.Count(path => path == "Character/Wisp") < wisps || wisps == 1);
  }

  [Fact]
  public void AnAimedAbilityShowsItsAreaHitsByResistanceAndItsStatusWearsOff()
  {
    using HostSession game = new HostSession();
    game.NewGame();
    game.ExploreUntilSeen("h");
    while (game.Find('h') is (int column, int row) && game.Find('@') is (int x, int y) && System.Math.Max(System.Math.Abs(column - x), System.Math.Abs(row - y)) > 3)
    {
      game.Type(game.Toward('@', 'h'));
    }
    string aiming = game.Type("Alpha2");
    Assert.Contains("Aim within the possible target area", aiming);
    Assert.Contains(game.Map(), line => line.Contains('*'));
    // Out of range: the cursor moved far away is refused.
    game.Type(string.Join(" ", Enumerable.Repeat("UpArrow", 8)));
    Assert.Matches("invalid|not going to hit", game.Type("Return"));
    game.Type("N");
    for (int step = 0; step < 20 && game.Find('+') != game.Find('h') && game.Find('+') != null; step++)
    {
      game.Type(game.Toward('+', 'h'));
    }
    string hit = game.Type("Return");
    Assert.Contains("It's super effective!", hit);
    Assert.Contains("The hellhound is set on fire!", hit);
    for (int turn = 0; turn < 10 && !game.Screen.Contains("no longer on fire") && !game.Screen.Contains("kill the hellhound"); turn++)
    {
      if (!game.Acknowledge())
      {
        game.Type("Period");
      }
    }
    Assert.Matches("The hellhound is no longer on fire|kill the hellhound", game.Screen);
  }
}
