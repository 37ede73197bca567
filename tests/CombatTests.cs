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

  [Fact]
  public void ExaminingAMonsterTellsWhatItIs()
  {
    using HostSession game = new HostSession();
    game.NewGame();
    game.ExploreUntilSeen("h");
    (int x, int y) = game.Find('@').Value;
    (int column, int row) = game.Find('h').Value;
    Assert.Contains("Using Examine...", game.Type("X"));
    // Aiming starts on the player: step the cursor over to the monster.
    System.Collections.Generic.List<string> steps = new System.Collections.Generic.List<string>();
    while ((x, y) != (column, row))
    {
      (int dx, int dy) = (System.Math.Sign(column - x), System.Math.Sign(row - y));
      steps.Add(new System.Collections.Generic.Dictionary<(int, int), string> { [(-1, -1)] = "Keypad7", [(0, -1)] = "UpArrow", [(1, -1)] = "Keypad9", [(-1, 0)] = "LeftArrow",
        [(1, 0)] = "RightArrow", [(-1, 1)] = "Keypad1", [(0, 1)] = "DownArrow", [(1, 1)] = "Keypad3" }[(dx, dy)]);
      (x, y) = (x + dx, y + dy);
    }
    game.Type(string.Join(" ", steps));
    string sheet = game.Type("Return");
    Assert.Contains("Hellhound", sheet);
    Assert.Contains("Weak  : Fire", sheet);
  }

  [Fact]
  public void SwappingTwoAbilitySlotsSwapsTheirHotkeys()
  {
    using HostSession game = new HostSession();
    game.NewGame();
    Assert.Contains("Swap which two hotkey buttons?", game.Type("Z"));
    Assert.Contains("Swapping Firebolt and...", game.Type("Alpha1"));
    game.Type("Alpha2");
    Assert.Contains("Using Ignite...", game.Type("Alpha1"));
    game.Type("Escape");
    Assert.Contains("Using Firebolt...", game.Type("Alpha2"));
  }

  [Fact]
  public void DefeatLeadsThroughTheGameOverScreensAndTheRunNoLongerContinues()
  {
    using HostSession game = new HostSession();
    game.NewGame();
    // Offline: no score is posted, so no high-score list comes.
    game.Type("Minus");
    Assert.Contains("Use online features?             [No]", game.Type("A"));
    game.Type("Escape");
    game.Type("ctrl+Q");
    game.Type("shift+B O B");
    Assert.Contains("You quit...", game.Type("Return"));
    Assert.Contains("You may review your party one last time.", game.Type("Return"));
    Assert.Contains("-- Your Score --", game.Type("Escape"));
    string next = game.Screen;
    for (int key = 0; key < 10 && !next.Contains("Choose your summoning relic."); key++)
    {
      next = game.Type("Escape");
    }
    // The dead run's slot is not offered to continue: with no valid save, a new game begins.
    Assert.Contains("Choose your summoning relic.", next);
  }
}
