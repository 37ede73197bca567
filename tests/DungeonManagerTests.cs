using Xunit;

public class DungeonManagerTests
{
  [Fact]
  public void UniqueTagsAreTakenByUseOrByAReservationForAnotherLevel()
  {
    SaveManager.currentSaveSlot = 7;
    // With no save file, loading resets the run's tags.
    Assert.Null(DungeonManager.LoadFromXml(false));

    DungeonManager.RegisterUniqueTag("Warden");
    DungeonManager.ReserveUniqueTag("Keeper", "Floor2");
    // A second reservation is refused: the first one holds.
    DungeonManager.ReserveUniqueTag("Keeper", "Floor3");

    Assert.False(DungeonManager.IsUniqueAvailable("Warden", string.Empty));
    Assert.False(DungeonManager.IsUniqueAvailable("Keeper", "Floor3"));
    Assert.True(DungeonManager.IsUniqueAvailable("Keeper", "Floor2"));
    Assert.True(DungeonManager.IsUniqueAvailable("Keeper", string.Empty));
    Assert.True(DungeonManager.IsUniqueAvailable(string.Empty, "Floor1"));
  }
}
