using System;
using System.Net;
using System.Net.Sockets;
using Xunit;

/// <summary>The game's server requests, from the start command, against the server stand-in.</summary>
public class OnlineTests
{
  private static int FreePort()
  {
    TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
    listener.Start();
    int port = ((IPEndPoint)listener.LocalEndpoint).Port;
    listener.Stop();
    return port;
  }

  /// <summary>Posts Zed's score and ghost to the server as the game posts one at game over, with the id of the ghost that killed him.</summary>
  private static async System.Threading.Tasks.Task PostScore(GameServer server, string location, string hauntedFloor, string ghostData, int killerGhostId = -1)
  {
    using System.Net.Http.HttpClient client = new System.Net.Http.HttpClient();
    await client.PostAsync(server.url + "/server/api/scores.xml", new System.Net.Http.FormUrlEncodedContent(new System.Collections.Generic.Dictionary<string, string>
    {
      ["name"] = "Zed", ["score"] = "120", ["cycle"] = "1", ["location"] = location, ["version"] = "3/1/2020", ["ghostId"] = killerGhostId.ToString(),
      ["hauntedFloor"] = hauntedFloor, ["ghostLevel"] = "10", ["ghostData"] = ghostData,
    }));
  }

  [Fact]
  public async System.Threading.Tasks.Task HighScoresAndGhostStatsComeFromTheServerAndAFailedRequestCanBeRetriedOrDropped()
  {
    using (GameServer server = new GameServer(FreePort()))
    using (HostSession game = new HostSession(serverUrl: server.url))
    {
      // An earlier run's score.
      await PostScore(server, "Tower", "Dungeon_2", "<ghostData name=\"Zed\" relicWraithType=\"Crown\" />");
      game.NewGame();
      Assert.Matches(@"1\s+Player\s+12\s+1\s+Tower", game.Type("Backslash"));
      game.Type("Escape");
    }

    // No server answers at this address: the request fails.
    using (HostSession offline = new HostSession(serverUrl: "http://127.0.0.1:" + FreePort()))
    {
      offline.NewGame();
      Assert.Contains("Could not connect to server!", offline.Type("Backslash"));
      Assert.Contains("Could not connect to server!", offline.Type("Return"));
      Assert.DoesNotContain("Could not connect to server!", offline.Type("Escape"));
      // With online features off, no request is made at all.
      offline.Type("Minus");
      offline.Type("A");
      offline.Type("Escape");
      Assert.Contains("not available when online features are disabled", offline.Type("Backslash"));
    }

    // A score forced to fail is not posted when it is initiated.
    DemonPutHighScoreRequest score = new DemonPutHighScoreRequest();
    score.InputData("Bob", 120, 1, "Forest", "Crown", "Fire", "Ice", -1, "Forest", 1, new System.Xml.XmlDocument().CreateElement("ghostData"));
    int made = UnityEngine.Engine.requestsMade;
    score.ForceFailure();
    score.Initiate();
    Assert.Equal((NetworkRequestStatus.Failure, made), (score.status, UnityEngine.Engine.requestsMade));
  }

  [Fact]
  public async System.Threading.Tasks.Task AtGameOverTheScoreIsPostedAndItsRankShownInTheHighScoresAndItsGhostsStatsCountItsSpawnsAndKills()
  {
    using GameServer server = new GameServer(FreePort());
    using HostSession game = new HostSession(serverUrl: server.url);
    game.NewGame();
    game.Hunt("w", "You reach Level 2!");
    game.Hunt("h", "You kill the hellhound");
    game.AcknowledgeAll();
    game.Type("ctrl+Q");
    game.Type("shift+B O B");
    game.Type("Return");
    for (int key = 0; key < 12 && !game.screen.Contains("Rank    Name"); key++)
    {
      game.Type("Escape");
    }
    Assert.Contains("Rank    Name         Score", game.screen);
    // The new score is marked in the list.
    Assert.Matches(@"\*1\s+Bob\s+[1-9]", game.screen);

    // Bob's ghost (the server's first) is spawned in another game, and kills Zed there.
    using (System.Net.Http.HttpClient client = new System.Net.Http.HttpClient())
    {
      Assert.Contains("<Name>Bob</Name>", await client.GetStringAsync(server.url + "/server/api/spawn_ghost_by_id.xml?ghostId=1"));
    }
    await PostScore(server, "Forest", "Forest", "<ghostData name=\"Zed\" />", killerGhostId: 1);
    for (int key = 0; key < 12 && !game.screen.Contains("Choose your summoning relic."); key++)
    {
      game.Type("Escape");
    }
    game.NewGame();
    string stats = game.Type("shift+Backslash");
    Assert.Contains("Press Enter or Escape to exit.", stats);
    Assert.Matches(@"Bob\s+1\s+1", stats);
  }

  /// <summary>A seed whose first floor gives up grave dust before the hounds win.</summary>
  private const int k_graveDustSeed = 21;

  /// <summary>Finds grave dust in the first level and uses it, answering a failed server request with Escape.</summary>
  private static string UseGraveDust(HostSession game)
  {
    game.NewGame();
    game.Hunt("hw", "You pick up the grave dust.");
    game.AcknowledgeAll();
    game.Type("I");
    game.Choose("Grave dust");
    game.Type("Return");
    for (int key = 0; key < 6 && !game.screen.Contains("relic wraith appears") && !game.screen.Contains("passes after a moment"); key++)
    {
      game.Type(game.screen.Contains("Could not connect") ? "Escape" : "Return");
    }
    return game.screen;
  }

  [Fact]
  public async System.Threading.Tasks.Task ARelicWraithComesFromAGhostOnTheServerOrInTheOfflineGhostFile()
  {
    using (GameServer server = new GameServer(FreePort()))
    using (HostSession game = new HostSession(serverUrl: server.url, seed: k_graveDustSeed))
    {
      await PostScore(server, "Forest", "Forest", "<ghostData name=\"Zed\" relicWraithType=\"Eye Wraith\" floor=\"Forest\" level=\"10\" />");
      // Another player's ghost, of another relic.
      Assert.Contains("A foreign relic wraith appears!", UseGraveDust(game));
      Assert.NotNull(game.Find('W'));
    }

    // An earlier run's ghost in the offline file, and no server.
    string dataFolder = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "game-host-" + Guid.NewGuid().ToString("N"));
    string records = System.IO.Path.Combine(dataFolder, "Records" + SaveManager.convertedVersionNumber);
    System.IO.Directory.CreateDirectory(records);
    System.Xml.XmlDocument ghosts = new System.Xml.XmlDocument();
    ghosts.LoadXml("<Ghosts><ghostData name=\"Ann\" relicWraithType=\"Crown Wraith\" floor=\"Forest\" level=\"10\" /></Ghosts>");
    XmlUtility.SaveXmlDocumentAsBinary(System.IO.Path.Combine(records, "YourGhosts.xml"), ghosts);
    using (HostSession offline = new HostSession(dataFolder, seed: k_graveDustSeed))
    {
      Assert.Contains("A relic wraith appears!", UseGraveDust(offline));
      Assert.Contains("Ann appears out of nowhere!", offline.screen);
    }
  }
}
