using Xunit;

/// <summary>The party, from the start command.</summary>
public class PartyTests
{
  [Fact]
  public void TheStableIsDismissedSummonedViewedReportedAndCommanded()
  {
    using HostSession game = new HostSession();
    game.NewGame();
    game.Type("D");
    Assert.Contains("You unsummon your imp!", game.Choose("Imp"));
    // The imp is summoned onto the open cell that the aim starts on.
    Assert.Contains("Summon who?", game.Type("S"));
    game.Choose("Imp");
    Assert.Matches("You summon (the|your) imp!", game.Type("Return"));
    game.AcknowledgeAll();
    game.Type("V");
    Assert.Contains("Imp (Shift-n: Rename)", game.Choose("Imp"));
    game.Type("Escape");
    game.Type("Escape");
    Assert.Contains("* denotes summoner is included in the count.", game.Type("shift+V"));
    game.Type("Escape");
    Assert.Contains("Give which command?", game.Type("C"));
    game.Choose("Cancel Command");
    Assert.Contains("Your imp accepts your order!", game.Type("Return"));
  }

  [Fact]
  public void TheCodexDaemoniumListsTheDemonsMet()
  {
    using HostSession game = new HostSession();
    game.NewGame();
    game.Type("T");
    Assert.Contains("Your shared Codex Daemonium has recorded 1 demon(s)", game.Choose("Codex Daemonium"));
    Assert.Matches(@"a\)\s+1 Imp", game.Screen);
  }

  [Fact]
  public void ALinkedHoundNotDefeatedInTimeTurnsSurlyAndALinkedShadeJoinsAfterWaiting()
  {
    using HostSession game = new HostSession();
    game.NewGame();
    game.SeekOut('h');
    game.Approach('h');
    game.Type("A");
    Assert.Contains("You attempt to link with the hellhound...", game.Type("Return"));
    game.Hunt("h", "You fail to link with the hellhound!");
    Assert.Contains("The hellhound looks surly!", game.Screen);

    game.SeekOut('>');
    game.Travel("Tower");
    game.Type("shift+Period");
    game.Type("O");
    game.Travel("Crypt");
    game.Type("P");
    game.ExploreUntilSeen("s");
    game.Approach('s');
    game.Type("A");
    Assert.Contains("You attempt to link with the shade...", game.Type("Return"));
    Assert.Contains("The shade joins your party!!", game.PassUntil("joins your party"));
  }
}
