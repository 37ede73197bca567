/*
 * Drives a game run through HostSession with typed keys to check travel between floors: quick
 * travel to the stairs down, entering and leaving the Crypt branch, and winning through the
 * Sanctum portal. Each test owns its own session, and GoDown is the shared setup that starts a
 * game and reaches the explored Tower before any further travel.
 */
using System.Linq;
using Xunit;

/// <summary>Portals between floors and branches, and the victory portal, from the start command.</summary>
public class FloorTests
{
  private const string k_portalHere = "here. Press 'p', '<', or '>' to change";

  /// <summary>Starts a game, goes down the first floor's stairs and explores the second floor.</summary>
  private static void GoDown(HostSession game)
  {
    game.NewGame();
    game.GoDownToTheTower();
  }

  [Fact]
  public void QuickTravelListsTheStairsDownWhichGenerateTheNextFloorAndTheFirstComesBackFromItsSave()
  {
    using HostSession game = new HostSession();
    game.NewGame();
    game.SeekOut('>');
    string destinations = game.Type("shift+P");
    Assert.Contains("Travel where?", destinations);
    Assert.Matches(@"\n    Tower\s+\d+", destinations);
    game.Type("Escape");
    game.Travel("Tower");
    game.Type("shift+S");
    // Leaves out the player's entities and the imp, so the comparison after the round trip covers
    // only what belongs to the first floor.
    var others = game.SavedEntities().Where(entity => !entity.path.StartsWith("Player/") && entity.path != "Character/Imp").ToList();
    Assert.Contains(others, entity => entity.path.StartsWith("Portal/"));

    // shift+Period and shift+Comma type '>' and '<' on the stairs that Travel stopped on, so this
    // goes down to the Tower and then back up to the Forest.
    string tower = game.Type("shift+Period");
    Assert.Contains("There is a stairs up to Forest here.", tower);
    Assert.Contains("Tower", tower);
    string forest = game.Type("shift+Comma");
    Assert.Contains("There is a stairs down to Tower here.", forest);
    // The saved first floor holds its entities where they were.
    Assert.Equal(others, game.SavedEntities().Where(entity => !entity.path.StartsWith("Player/") && entity.path != "Character/Imp").ToList());
  }

  [Fact]
  public void ABranchIsEnteredThroughItsGateAndLeftThroughItsExit()
  {
    using HostSession game = new HostSession();
    GoDown(game);
    game.Travel("Crypt");
    string crypt = game.Type("P");
    Assert.Contains("There is a crypt exit to Tower here.", crypt);
    Assert.Contains("Crypt", crypt);
    Assert.Contains("There is a crypt gate to Crypt here.", game.Type("P"));
  }

  [Fact]
  public void TheVictoryPortalWinsAndTheWinnersSaveStartsANewCycle()
  {
    using HostSession game = new HostSession();
    GoDown(game);
    game.Travel("Anomaly");
    Assert.Contains("Anomaly", game.Type("shift+Period"));
    game.Type("O");
    game.Travel("Sanctum");
    Assert.Contains("Really win the game and start a new cycle?", game.Type("P"));
    Assert.Contains("You win!", game.Type("Y"));
    // The ending screens take several Return presses; the cap of 12 makes a missing slot list fail
    // the assertion below instead of looping forever.
    for (int key = 0; key < 12 && !game.screen.Contains("Choose a save slot"); key++)
    {
      game.Type("Return");
    }
    // "Bob" comes from NewGame's default name, and Cycle:2 shows that the winner's save has moved
    // on to the next cycle.
    Assert.Matches(@"a\)\s+\d+ Bob\s+Womb\s+Cycle:2", game.screen);
    game.Type("A");
    Assert.Contains("Starting cycle 2.", game.screen);
  }
}
