using Xunit;

/// <summary>Items and interactables in the generated level, from the start command.</summary>
public class ItemTests
{
  [Fact]
  public void ItemsArePickedUpAndAConsumableRunsItsAbilityWhenItHasSomethingToUseItOn()
  {
    // This seed's first floor holds gold, found before the hounds win.
    using HostSession game = new HostSession(seed: 24);
    game.NewGame();
    game.Hunt("hw", "You pick up the gold. Your relic absorbs");
    string amount = System.Text.RegularExpressions.Regex.Match(game.screen, @"absorbs (\d+) C\.").Groups[1].Value;
    // The currency display shows what was absorbed.
    Assert.Contains("   " + amount + " C", game.screen);
    game.AcknowledgeAll();
    if (!game.Type("I").Contains("Healing salve"))
    {
      game.Type("Escape");
      game.Hunt("hw", "You pick up the healing salve.");
      game.Type("I");
    }
    game.Choose("Healing salve");
    // An open cell beside the player holds no one to heal.
    game.Type(game.OpenSide());
    Assert.Contains("Salve is not going to hit any valid targets. Proceed anyway?", game.Type("Return"));
    game.Type("N");
    Assert.Contains("Healing salve", game.Type("I"));
    game.Choose("Healing salve");
    Assert.Contains("You use the healing salve.", game.Type("Return"));
  }

  [Fact]
  public void ACorpseIsSearchedWithG()
  {
    // This seed's first corpse holds an ability of the floor (the hound's Bite, or Salve from the
    // floor's modifier, Spectral).
    using HostSession game = new HostSession(seed: 11);
    game.NewGame();
    game.SeekOut('%');
    game.Approach('%', 0);
    Assert.Contains("There is a corpse here.", game.LastMessage());
    Assert.Contains("You search the corpse...", game.Type("G"));
    game.AcknowledgeAll();
    Assert.Contains("You manage to extract an ability from the damaged relic!", game.screen);
    Assert.Contains("You can learn Bite. Accept? (Y or N)", game.screen);
    Assert.Contains("You receive Bite!", game.Type("Y"));
  }

  /// <summary>Opens the brand menu (e), chooses the entry and answers what follows; returns the screen after the last answer, then acknowledges what it left.</summary>
  private static string Brands(HostSession game, string entry, params string[] keys)
  {
    string screen = game.Menu("E", entry, keys);
    game.AcknowledgeAll();
    return screen;
  }

  [Fact]
  public void TheBrandMenuAppliesScansRefinesRemovesDeletesAndCreatesBrands()
  {
    // On this seed the first floor gives up brands and gold, and the party clears it.
    using HostSession game = new HostSession(seed: 10);
    game.NewGame();
    game.Hunt("hw", "This level is now fully explored.");
    Assert.Matches("You apply .+ to your imp.", Brands(game, "Apply Brand", "A", "Imp", "Return"));
    // Scan takes a copy of the brand the imp now bears: the cursor goes from the player to the imp.
    string toImp = HostSession.Steps(game.Find('@').Value, game.Find('i').Value);
    game.Type("E");
    game.Choose("Scan Brand");
    game.Type(toImp);
    game.Type("Return");
    Assert.Matches("You gain a copy of .+!", game.Type("Y"));
    game.AcknowledgeAll();
    Assert.Matches("You refine .+ is now level 2!", Brands(game, "Refine Brand", "A", "Y"));
    Assert.Matches("You remove .+ from your imp.", Brands(game, "Remove Brand", "Imp", "Return"));
    Assert.Matches("You delete .+\\.", Brands(game, "Delete Brand", "A", "Y"));
    Assert.Contains("You create a brand!", Brands(game, "Create Brand", "Imp", "Y"));
  }
}
