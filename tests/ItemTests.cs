using System.Linq;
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
    string amount = System.Text.RegularExpressions.Regex.Match(game.Screen, @"absorbs (\d+) C\.").Groups[1].Value;
    // The currency display shows what was absorbed.
    Assert.Contains("   " + amount + " C", game.Screen);
    while (game.Acknowledge())
    {
    }
    if (!game.Type("I").Contains("Healing salve"))
    {
      game.Type("Escape");
      game.Hunt("hw", "You pick up the healing salve.");
      game.Type("I");
    }
    game.Choose("Healing salve");
    // An open cell beside the player holds no one to heal.
    string empty = new[] { "LeftArrow", "RightArrow", "UpArrow", "DownArrow" }.First(key => game.MapAt('@', key == "LeftArrow" ? -1 : key == "RightArrow" ? 1 : 0, key == "UpArrow" ? 1 : key == "DownArrow" ? -1 : 0) == '.');
    game.Type(empty);
    Assert.Contains("Salve is not going to hit any valid targets. Proceed anyway?", game.Type("Return"));
    game.Type("N");
    Assert.Contains("Healing salve", game.Type("I"));
    game.Choose("Healing salve");
    Assert.Contains("You use the healing salve.", game.Type("Return"));
  }

  [Fact]
  public void ACorpseIsSearchedWithG()
  {
    // On this seed the party clears the first floor.
    using HostSession game = new HostSession(seed: 21);
    game.NewGame();
    game.Hunt("hw", "This level is now fully explored.");
    // Auto-explore on an explored level goes to its points of interest: the corpses first.
    for (int key = 0; key < 4 && !game.Screen.Split('\n').Take(5).Last(line => line.Trim().Length > 0).Contains("There is a corpse here."); key++)
    {
      game.Type("O");
    }
    Assert.Contains("You search the corpse...", game.Type("G"));
  }
}
