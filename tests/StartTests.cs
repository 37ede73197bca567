/*
 * Tests the opening play of the game by driving a HostSession with space-separated key names and
 * checking the text each Type call returns, or the session's screen and title. Positions are read
 * back by saving with shift+S and then looking up entries such as "Player/Summoner" in
 * SavedPositions. Persistence tests quit with a save from one session and open a second session on
 * the first one's dataFolder. Most tests begin with NewGame; the creation and title tests walk the
 * menus themselves.
 */
using System.IO;
using System.Linq;
using Xunit;

/// <summary>The first jobs, each run from the start command with typed keys.</summary>
public class StartTests
{
  [Fact]
  public void CreationRefusesAShortNameAndEntersTheFirstLevelWithItsDisplays()
  {
    using HostSession game = new HostSession();
    // With no save, the first screen asks for a relic (see the title test), so this A picks the
    // relic and each later A answers the next prompt, ending on the build summary.
    Assert.Contains("Choose your starting element.", game.Type("A"));
    Assert.Contains("Choose your starting ally.", game.Type("A"));
    Assert.Contains("Build: Crown/Fire", game.Type("A"));
    Assert.Contains("What is your summoner's name?", game.Type("Return"));
    // Types "Bo", two letters, which the Return below rejects; the following B makes "Bob".
    game.Type("shift+B O");
    Assert.Contains("Too short!", game.Type("Return"));
    game.Type("B");
    string level = game.Type("Return");
    Assert.Contains("Forest", level);
    Assert.Matches(@"\d+ C", level);
    // Spaces around the names keep these from matching inside longer words.
    Assert.Contains(" Bob ", level);
    Assert.Contains(" Imp ", level);
    Assert.Contains("@", level);
  }

  [Fact]
  public void MovingTakesOpenCellsAndWallsStopIt()
  {
    using HostSession game = new HostSession();
    game.NewGame();
    (string key, int dx, int dy)[] directions = { ("Keypad7", -1, 1), ("UpArrow", 0, 1), ("Keypad9", 1, 1), ("LeftArrow", -1, 0), ("RightArrow", 1, 0), ("Keypad1", -1, -1), ("DownArrow", 0, -1), ("Keypad3", 1, -1) };
    game.Type("shift+S");
    (int x, int y) allyStart = game.SavedPositions()["Character/Imp"];
    int moved = 0;
    foreach ((string key, int dx, int dy) in directions)
    {
      // The cell is read before the move, so the expected result rests on the map as it stood.
      char target = game.MapAt('@', dx, dy);
      (int x, int y) before = game.SavedPositions()["Player/Summoner"];
      // Saving after each key refreshes the positions that SavedPositions reads.
      game.Type(key + " shift+S");
      (int x, int y) after = game.SavedPositions()["Player/Summoner"];
      // Any cell other than '#' counts as passable, so a move onto it must shift the player by
      // exactly (dx, dy).
      Assert.Equal(target == '#' ? before : (before.x + dx, before.y + dy), after);
      moved += target == '.' ? 1 : 0;
    }
    // Checks that at least one neighbour was open floor, so the loop did not pass only by hitting
    // walls.
    Assert.True(moved > 0);
    // Walk left up to a wall, then walk into it.
    for (int step = 0; step < 50 && game.MapAt('@', -1, 0) != '#'; step++)
    {
      game.Type("LeftArrow");
    }
    game.Type("shift+S");
    (int x, int y) atWall = game.SavedPositions()["Player/Summoner"];
    game.Type("LeftArrow shift+S");
    Assert.Equal(atWall, game.SavedPositions()["Player/Summoner"]);
    // The ally takes its turns: it follows the player.
    Assert.NotEqual(allyStart, game.SavedPositions()["Character/Imp"]);

    (int x, int y) standing = game.SavedPositions()["Player/Summoner"];
    // Both keys must leave the player in place without printing "Nothing happens".
    game.Type("Period Comma shift+S");
    Assert.Equal(standing, game.SavedPositions()["Player/Summoner"]);
    Assert.DoesNotContain("Nothing happens", game.screen);
  }

  [Fact]
  public void RestAndAutoExplore()
  {
    using HostSession game = new HostSession();
    game.NewGame();
    // A new party starts whole, so resting is refused before any fight.
    Assert.Contains("Your party is already fully rested.", game.Type("R"));
    game.Type("shift+S");
    (int x, int y) start = game.SavedPositions()["Player/Summoner"];
    // Auto-explore walks until the level is explored, an enemy comes in sight or an item is picked up.
    Assert.Matches("fully explored|spotted an enemy|You pick up", game.Type("O"));
    game.Type("shift+S");
    Assert.NotEqual(start, game.SavedPositions()["Player/Summoner"]);
    // Hurt in a fight, the party rests, turn after turn, until it is whole.
    game.Hunt("hw", " hits you");
    game.FightAllInSight("hw");
    Assert.Contains("Rest complete.", game.Type("R"));
    // The backreference requires the current figure to equal the maximum, e.g. "20 / 20".
    Assert.Matches(@" Bob +(\d+) / +\1 ", game.screen);
  }

  [Fact]
  public void MapViewOpensAndCloses()
  {
    using HostSession game = new HostSession();
    game.NewGame();
    string view = game.Type("M");
    Assert.Contains("Exit map view", view);
    // The level's picture stands right of the key, the player in it as the key shows him.
    Assert.Contains("@ - You", view);
    // The key fills the first 32 columns, so '@' and floor beyond that column belong to the
    // level's picture.
    Assert.Contains(view.Split('\n'), row => row.Length > 32 && row.Substring(32).Contains('@') && row.Substring(32).Contains('.'));
    string back = game.Type("Escape");
    Assert.DoesNotContain("Exit map view", back);
    Assert.Contains("@", back);
  }

  [Fact]
  public void AnOptionChangedHoldsAfterARestart()
  {
    using HostSession first = new HostSession();
    first.NewGame();
    // The brackets mark the current choice: Yes before B, No after it.
    Assert.Contains("Allow use of Vi keys?             No        [Yes]", first.Type("Minus"));
    Assert.Contains("Allow use of Vi keys?            [No]        Yes", first.Type("B"));
    first.Type("Escape");
    first.Type("shift+Q");
    // Quitting with a save flushes the changed option to the data folder shared with the next
    // session.
    first.TypeAndExit("Y");

    using HostSession second = new HostSession(first.dataFolder);
    // Slot A loads the saved game, so the options screen shows what the folder holds.
    second.Type("A");
    Assert.Contains("Allow use of Vi keys?            [No]        Yes", second.Type("Minus"));
  }

  [Fact]
  public void TheTitleLeadsToCreationAndSaveQuitAndContinueFromTheSaveSlotsBringBackTheLevelPositionAndMessages()
  {
    using HostSession first = new HostSession();
    Assert.Contains("Demon", first.title);
    // With no save at all, slot 1 goes straight to character creation.
    Assert.Contains("Choose your summoning relic.", first.screen);
    first.NewGame();
    first.Type("UpArrow LeftArrow DownArrow RightArrow");
    Assert.Contains("Your game has been saved.", first.Type("shift+S"));
    (int x, int y) saved = first.SavedPositions()["Player/Summoner"];
    Assert.Contains("Save and exit? (Y or N)", first.Type("shift+Q"));
    first.TypeAndExit("Y");

    using HostSession second = new HostSession(first.dataFolder);
    Assert.Contains("Choose a save slot to start or resume a game.", second.screen);
    // The slot list names the saved summoner.
    Assert.Contains("Bob", second.screen);
    // An empty slot starts creation, and Escape goes back to the slots.
    Assert.Contains("Choose your summoning relic.", second.Type("B"));
    second.Type("Escape");
    string resumed = second.Type("A");
    // The message log comes back with the game, its last line being the save message.
    Assert.Contains("Your game has been saved.", resumed);
    Assert.Contains("Forest", resumed);
    second.Type("shift+S");
    Assert.Equal(saved, second.SavedPositions()["Player/Summoner"]);
  }

  [Fact]
  public void AbandoningTheGameEndsTheRun()
  {
    using HostSession game = new HostSession();
    game.NewGame();
    Assert.Contains("re-enter your", game.Type("ctrl+Q"));
    // Re-entering the name "Bob" confirms the abandonment.
    game.Type("shift+B O B");
    string ended = game.Type("Return");
    Assert.Contains("You quit...", ended);
    Assert.Contains("0 /  28", ended);
  }

  [Fact]
  public void HistoryPartyDumpVersionAndHelp()
  {
    using HostSession game = new HostSession();
    game.NewGame();
    Assert.Contains("Welcome to the Tower, Bob!", game.Type("F12"));
    Assert.Contains("Escape: Return to game.", game.screen);
    game.Type("Escape");
    Assert.Contains("A record of your current party has been saved.", game.Type("F10"));
    string records = Path.Combine(game.dataFolder, "Records" + SaveManager.convertedVersionNumber);
    // Single requires exactly one dump file for Bob in the versioned records folder.
    Assert.Contains("Imp", File.ReadAllText(Directory.GetFiles(records, "Bob_*.txt").Single()));
    Assert.Contains("This is the 3/2/2020 version", game.Type("shift+BackQuote"));
    // F5 reports the camera's area; F11 switches to full screen, where the camera's area is another, and back.
    string Camera() => System.Text.RegularExpressions.Regex.Matches(game.Type("F5 Return"), @"defined by (\(x:[\d.]+, y:[\d.]+, width:[\d.]+)").Last().Groups[1].Value;
    string windowed = Camera();
    Assert.StartsWith("(x:0.00, y:0.00, width:", windowed);
    game.Type("F11");
    // Full screen gives another area, and a second F11 restores the windowed one exactly.
    Assert.NotEqual(windowed, Camera());
    game.Type("F11");
    Assert.Equal(windowed, Camera());
    // The manual: its contents link to the keys; a link leads to its label, Escape back to the contents.
    Assert.Contains("1-3: Follow link", game.Type("F1"));
    // Alpha2 follows the second link in the contents.
    string demons = game.Type("Alpha2");
    Assert.Contains("Your demons\nA: Link with a demon.", demons);
    Assert.Contains("Escape: Return to first document.", demons);
    Assert.Contains("2. Your demons", game.Type("Escape"));
    // A second Escape leaves the manual altogether.
    Assert.DoesNotContain("Follow link", game.Type("Escape"));
  }
}
