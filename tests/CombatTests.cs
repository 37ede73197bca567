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
    Assert.Contains(game.SavedEntities(), entity => entity.path == "Character/Hellhound" || entity.path == "Character/Wisp");
    game.ExploreUntilSeen("hw");
    game.PassUntil("The (hellhound|wisp) hits");
    Assert.Matches("The (hellhound|wisp) hits", game.screen);
  }

  [Fact]
  public void KillingAMonsterByBumpingGivesExperienceAndALevel()
  {
    using HostSession game = new HostSession();
    game.NewGame();
    game.Type("shift+S");
    int wisps = game.SavedEntities().Count(entity => entity.path == "Character/Wisp");
    game.Hunt("w", "You reach Level 2!");
    game.Acknowledge();
    Assert.Contains(" 2 Bob ", game.screen);
    Assert.Matches("(You kill|Your imp kills) the wisp!!", game.Type("F12"));
    game.Type("Escape");
    game.Type("shift+S");
    // The dead wisp has left the level.
    Assert.Equal(wisps - 1, game.SavedEntities().Count(entity => entity.path == "Character/Wisp"));
  }

  [Fact]
  public void AnAimedAbilityShowsItsAreaHitsByResistanceAndItsStatusWearsOff()
  {
    // On this seed's first floor the hound is first met in the open, in Ignite's line of sight.
    using HostSession game = new HostSession();
    game.NewGame();
    game.ExploreUntilSeen("h");
    game.Approach('h', 3);
    (int, int) hound = game.Find('h').Value;
    string aiming = game.Type("Alpha2");
    Assert.Contains("Aim within the possible target area", aiming);
    Assert.Contains(game.Map(), line => line.Contains('*'));
    // Out of range: the cursor moved far away is refused.
    game.Type(string.Join(" ", Enumerable.Repeat("UpArrow", 8)));
    Assert.Matches("invalid|not going to hit", game.Type("Return"));
    game.Type("N");
    game.Type(HostSession.Steps(game.Find('+').Value, hound));
    string hit = game.Type("Return");
    Assert.Contains("It's super effective!", hit);
    Assert.Contains("The hellhound is set on fire!", hit);
    // Ignite costs SP, and its status is still in force on the next turn.
    Assert.True(int.Parse(System.Text.RegularExpressions.Regex.Match(hit, @" Bob +\d+ / +\d+ +(\d+)").Groups[1].Value) < 100, hit);
    Assert.DoesNotContain("no longer on fire", game.Type("Period"));
    game.PassUntil("The hellhound is no longer on fire|kill the hellhound");
    Assert.Matches("The hellhound is no longer on fire|kill the hellhound", game.screen);
  }

  [Fact]
  public void ExaminingAMonsterTellsWhatItIs()
  {
    using HostSession game = new HostSession();
    game.NewGame();
    game.ExploreUntilSeen("h");
    (int column, int row) player = game.Find('@').Value;
    (int column, int row) monster = game.Find('h').Value;
    Assert.Contains("Using Examine...", game.Type("X"));
    // Aiming starts on the player: step the cursor over to the monster.
    game.Type(HostSession.Steps(player, monster));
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
    // Alone, the summoner waits beside a monster until it kills him.
    game.Type("D");
    game.Choose("Imp");
    game.ExploreUntilSeen("h");
    game.Approach('h');
    // Each blow that would kill him takes from his maximum HP instead, until none is left.
    for (int wait = 0; wait < 5 && !game.screen.Contains("You die..."); wait++)
    {
      game.PassUntil("You die");
    }
    Assert.Contains("You die...", game.screen);
    Assert.Contains("You may review your party one last time.", game.Type("Return"));
    // The score's banner, three rows, and the score screen takes the first key typed at it.
    string score = game.Type("Escape");
    Assert.Matches(@"---\s+---\s*\n\s*-- Your Score --\s*\n\s*-\s+-", score);
    Assert.Contains("-= Press Enter or Escape =-", score);
    // The dead run's slot is not offered to continue: with no valid save, a new game begins.
    Assert.Contains("Choose your summoning relic.", game.Type("Escape"));
  }
}
