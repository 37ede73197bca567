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
    // The transmutation list heads its keys' column with the heading that it asks for.
    Assert.Matches("Key +Name", game.Type("T"));
    Assert.Contains("Your shared Codex Daemonium has recorded 1 demon(s)", game.Choose("Codex Daemonium"));
    Assert.Matches(@"a\)\s+1 Imp", game.screen);
  }

  /// <summary>Goes down to the second floor and through its gate into the crypt.</summary>
  private static void EnterTheCrypt(HostSession game)
  {
    game.GoDownToTheTower();
    game.Travel("Crypt");
    game.Type("P");
  }

  /// <summary>Goes down from the crypt, fighting its shades, into the catacombs, where the djinn talks: its demand is answered from the list of responses.</summary>
  private static void TheDjinnJoinsWhenItsDemandIsMet(HostSession game)
  {
    game.Hunt("s", "There is a stairs down to Catacombs here.");
    game.hostile = "hws";
    game.Travel("Catacombs");
    game.Type("shift+Period");
    Assert.Contains("Succeed at negotiation.", game.Link('j'));
    game.Type("Return");
    // It demands that the allies go, or gold, which the summoner then has: the first response grants either.
    Assert.Matches(@"a\) (Agree and unsummon your allies\.|Pay \d+ C\.)", game.Type("Return"));
    game.Type("A");
    Assert.Contains("The demon seems to approve...", game.Type("Return"));
    game.Type("Return");
    Assert.Contains("The djinn joins your party!!", game.Type("Return"));
  }

  [Fact]
  public void ALinkedHoundNotDefeatedInTimeTurnsSurlyALinkedShadeJoinsAfterWaitingAndADjinnWhenItsDemandIsMet()
  {
    // On this seed the catacombs' court finds room away from the stairs that the party comes down.
    using HostSession game = new HostSession(seed: 1);
    game.NewGame();
    game.SeekOut('h');
    game.Approach('h');
    game.Type("A");
    Assert.Contains("You attempt to link with the hellhound...", game.Type("Return"));
    game.Hunt("h", "You fail to link with the hellhound!");
    Assert.Contains("The hellhound looks surly!", game.screen);

    EnterTheCrypt(game);
    game.ExploreUntilSeen("s");
    game.Approach('s');
    game.Type("A");
    Assert.Contains("You attempt to link with the shade...", game.Type("Return"));
    Assert.Contains("The shade joins your party!!", game.PassUntil("joins your party"));
    TheDjinnJoinsWhenItsDemandIsMet(game);
    // A protect link's status has eleven rows: the panel shows its title and its last note.
    Assert.Matches(@"Link Target \(New!\):(.*\n)+.*Notes:\n.*- Additional enemies will come to attack\.\n.*- Target turns friendly and assists you\.", game.Link('k'));
  }

  [Fact]
  public void EachTransmutationOfTheMenuRuns()
  {
    using HostSession game = new HostSession();
    game.NewGame();
    // The catacombs' djinn knows Firebolt and passes on Spectral; the hoards pay for the rest, once
    // the acolyte that fights is killed first.
    EnterTheCrypt(game);
    TheDjinnJoinsWhenItsDemandIsMet(game);
    game.Hunt("awgvpk", "This level is now fully explored.");

    // A summoned imp (the djinn may have asked for money instead) is consumed once that is confirmed too.
    string consumed = game.Menu("T", "Consume Demon", "Imp", "Y");
    Assert.Contains("You consume your imp's vigor!", consumed.Contains("currently summoned! Really proceed?") ? game.Type("Y") : consumed);
    Assert.Contains("Your imp receives Firebolt from your djinn!", game.Menu("T", "Copy Ability", "Djinn", "Imp", "Firebolt", "Y"));
    game.Type("Escape");
    game.Type("Escape");
    Assert.Contains("Your djinn receives Salve!", game.Menu("T", "Revelation", "Djinn", "Y"));
    Assert.Contains("You delete Salve from your djinn!", game.Menu("T", "Delete Ability", "Djinn", "Salve", "Y"));
    // Fusing first shows the fused demon's sheet.
    Assert.Contains("Enter: Confirm", game.Menu("T", "Fuse Demons", "Djinn", "Imp"));
    game.Type("Return");
    Assert.Contains("You sacrifice your djinn!", game.Type("Return"));
    Assert.Contains("Your djinn rejoins your party!!", game.Menu("T", "Revive Demon", "Djinn", "Return"));
    Assert.Contains("You receive Salve from your imp!", game.Menu("T", "Transpose Soul", "Imp", "Salve", "Y"));
    Assert.Contains("You sacrifice your djinn!", game.Menu("T", "Soul Armor", "Djinn", "Return"));
    game.Menu("T", "Revive Demon", "Imp", "Return");
    Assert.Contains("You delete your imp!", game.Menu("T", "Delete Demon", "Imp", "Y"));
    game.Menu("T", "Upgrade Relic", "Enemy Lure", "Y");
    Assert.Contains("Your relic acquires the Enemy Lure upgrade!", game.Type("Return"));
    // Altering oneself turns the summoner's stats into points, so it waits till the fighting is done.
    Assert.Contains("You gain 45 bonus point(s)!", game.Menu("T", "Alter Self", "Y"));
    Assert.Contains("Your Strength increases by 1!", game.Menu("T", "Level Up", "A", "Return"));
    // A called demon comes as a stranger.
    Assert.Contains("The djinn appears out of nowhere!", game.Menu("T", "Call Demon", "Djinn", "Y"));
    game.AcknowledgeAll();
    Assert.Matches("Enemy Lure attempts to draw out hidden enemies|Additional enemy presence detected!", game.Menu("T", "Enemy Lure", "Y"));
  }
}
