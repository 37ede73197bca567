// Stand-in for the Unity engine: time, the application, player preferences kept in a file,
// logging and random numbers.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
  public static class Time
  {
    public static float time { get; internal set; }
    public static float deltaTime { get; internal set; }
  }

  public static class Application
  {
    /// <summary>The environment variable that names the folder for save files and preferences.</summary>
    public const string k_dataPathVariable = "GAME_DATA_PATH";

    public static int targetFrameRate { get; set; } = -1;

    public static string persistentDataPath
    {
      get
      {
        // The folder comes from this environment variable, or else from a folder under local
        // application data, where Unity derives persistentDataPath from the company and product
        // names.
        string path = Environment.GetEnvironmentVariable(k_dataPathVariable);
        if (string.IsNullOrEmpty(path))
        {
          path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "DungeonGame");
        }
        Directory.CreateDirectory(path);
        return path;
      }
    }

    public static void Quit() => Engine.isQuitting = true;
  }

  public static class PlayerPrefs
  {
    private static Dictionary<string, string> m_values;
    private static string m_loadedFrom;

    private static string filePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");

    private static Dictionary<string, string> values
    {
      get
      {
        if (m_values == null || m_loadedFrom != filePath)
        {
          m_loadedFrom = filePath;
          m_values = File.Exists(m_loadedFrom)
            ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(m_loadedFrom))
            : new Dictionary<string, string>();
        }
        return m_values;
      }
    }

    public static int GetInt(string key, int defaultValue) => values.TryGetValue(key, out string value) && int.TryParse(value, out int result) ? result : defaultValue;
    public static string GetString(string key, string defaultValue) => values.TryGetValue(key, out string value) ? value : defaultValue;

    public static void SetInt(string key, int value) => SetString(key, value.ToString());

    public static void SetString(string key, string value)
    {
      values[key] = value;
      // Each Set call writes the file at once, whereas Unity holds changes in memory until Save is
      // called or the application quits.
      Save();
    }

    public static void Save() => File.WriteAllText(filePath, JsonSerializer.Serialize(values));
  }

  public static class Debug
  {
    /// <summary>
    /// Every level of message goes to standard error here, with a text prefix in place of Unity's
    /// log types.
    /// </summary>
    public static void Log(object message) => Console.Error.WriteLine(message);
    public static void LogWarning(object message) => Console.Error.WriteLine("Warning: " + message);
    public static void LogError(object message) => Console.Error.WriteLine("Error: " + message);
  }

  public static class Random
  {
    private static System.Random m_random = new System.Random();

    public static void InitState(int seed) => m_random = new System.Random(seed);

    /// <summary>An integer from min up to but not including max (min when max is not above it).</summary>
    public static int Range(int min, int max) => max <= min ? min : m_random.Next(min, max);

    /// <summary>A float from min to max, both included.</summary>
    public static float Range(float min, float max) => min + (float)m_random.NextDouble() * (max - min);
  }
}
