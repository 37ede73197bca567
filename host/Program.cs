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

  public static int Main()
  {
    Start();
    Print();
    string line;
    while (!Application.isQuitting && (line = Console.ReadLine()) != null)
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

  /// <summary>Builds the scene and runs it until the title has shown and the game waits for a key.</summary>
  public static void Start()
  {
    GameScene.Create();
    Settle();
  }

  /// <summary>Hands one key to the game and runs the frames it takes to answer it.</summary>
  public static void Type(Event key)
  {
    Engine.QueueEvent(key);
    Settle();
  }

  private static void Print()
  {
    Console.WriteLine("========");
    Console.Write(ScreenText.Render());
    Console.Out.Flush();
  }

  /// <summary>
  /// Runs frames until the game is idle: something waits for keys, no key is waiting, no level is
  /// being built, and the screen has not changed for a few frames (fewer than a text cursor's
  /// blink).
  /// </summary>
  public static void Settle()
  {
    string last = null;
    int still = 0;
    for (int frame = 0; frame < 20000 && still < 12 && !Application.isQuitting; frame++)
    {
      Engine.RunFrame(k_frameStep);
      string screen = ScreenText.Render();
      bool busy = InputManager.TopInputRequester() == null || !InputManager.NoInputEvents() || (Demon.activeLevel != null && !Demon.activeLevel.IsReady());
      still = screen == last && !busy ? still + 1 : 0;
      last = screen;
    }
  }
}
