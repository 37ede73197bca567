using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The start: builds the scene, runs the frames, hands each typed key to the game as a key
/// release through InputManager.OnGUI, and prints what the screen shows after each line of input.
/// </summary>
public static class Program
{
  /// <summary>One frame's step: the game runs at 60 frames a second.</summary>
  public const float k_frameStep = 1f / 60f;

  /// <summary>Frames run after a request to the server ends: the game shows its answer after 0.75 s.</summary>
  public const int k_afterRequest = 60;

  /// <summary>The most frames run for one key: a minute of the game's time.</summary>
  public const int k_mostFrames = 3600;

  public static int Main()
  {
    Start();
    Print();
    Settle();
    Print();
    string line;
    while (!Engine.isQuitting && (line = Console.ReadLine()) != null)
    {
      List<Event> keys;
      try
      {
        keys = Keys.Parse(line);
      }
      catch (FormatException exception)
      {
        Console.WriteLine(exception.Message);
        continue;
      }
      foreach (Event key in keys)
      {
        Type(key);
      }
      Print();
    }
    Engine.Quit();
    return 0;
  }

  /// <summary>The environment variable that seeds the game's random numbers, so that a run can be repeated.</summary>
  public const string k_seedVariable = "GAME_SEED";

  /// <summary>Builds the scene and runs it until the title shows.</summary>
  public static void Start()
  {
    if (int.TryParse(Environment.GetEnvironmentVariable(k_seedVariable), out int seed))
    {
      UnityEngine.Random.InitState(seed);
    }
    GameScene.Create();
    for (int frame = 0; frame < k_mostFrames && ScreenText.Render().Trim().Length == 0; frame++)
    {
      Engine.RunFrame(k_frameStep);
    }
    // The mouse rests at the middle of the screen, over the player: aiming starts there.
    Input.mousePosition = new Vector3(Screen.width / 2f, Screen.height / 2f, 0);
  }

  /// <summary>Hands one key to the game and runs the frames it takes to answer it.</summary>
  public static void Type(Event key)
  {
    Engine.QueueEvent(key);
    Settle();
  }

  /// <summary>The line printed after each screen.</summary>
  public const string k_screenEnd = "========";

  private static void Print()
  {
    Console.Write(ScreenText.Render());
    Console.WriteLine(k_screenEnd);
    Console.Out.Flush();
  }

  /// <summary>
  /// The frames for which the screen shows nothing new before it is printed: a little over a
  /// second, the longest that a panel ignores keys after it shows (the score's).
  /// </summary>
  public const int k_stillFrames = 66;

  /// <summary>
  /// Runs frames until the game is idle: something waits for keys, no key is waiting, no level is
  /// being built, no request to the server went on within the last second, and the screen has
  /// shown nothing new (only what blinks) for a second; while the message log waits on its
  /// blinking -more- or -next-, until the prompt shows.
  /// </summary>
  public static void Settle()
  {
    HashSet<string> seen = new HashSet<string>();
    int still = 0;
    int requests = Engine.requestsMade;
    int sinceRequest = k_afterRequest;
    for (int frame = 0; frame < k_mostFrames && still < k_stillFrames && !Engine.isQuitting; frame++)
    {
      Engine.RunFrame(k_frameStep);
      string screen = ScreenText.Render();
      sinceRequest = Engine.requestsInFlight || Engine.requestsMade != requests ? 0 : sinceRequest + 1;
      requests = Engine.requestsMade;
      bool busy = InputManager.TopInputRequester() == null || !InputManager.NoInputEvents() || (Demon.activeLevel != null && !Demon.activeLevel.IsReady()) || sinceRequest < k_afterRequest;
      if (busy)
      {
        seen.Clear();
      }
      still = busy | seen.Add(screen) ? 0 : still + 1;
      if (!busy && InputManager.TopInputRequester() is WaitRequest && (screen.Contains("-more-") || screen.Contains("-next-")))
      {
        break;
      }
    }
  }
}
