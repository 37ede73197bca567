using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Reads typed keys: KeyCode names separated by spaces, each with shift+ and ctrl+ as
/// modifiers, for example "A shift+S ctrl+Q Return". A key is handed over as a key release.
/// </summary>
public static class Keys
{
  public static List<Event> Parse(string line)
  {
    List<Event> keys = new List<Event>();
    foreach (string word in line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries))
    {
      Event key = new Event { type = EventType.KeyUp };
      string name = word;
      while (name.Contains("+") && name.Length > 1)
      {
        string modifier = name.Substring(0, name.IndexOf('+')).ToLowerInvariant();
        name = name.Substring(name.IndexOf('+') + 1);
        if (modifier == "shift")
        {
          key.shift = true;
        }
        else if (modifier == "ctrl")
        {
          key.control = true;
        }
        else
        {
          throw new FormatException("Unknown modifier: " + modifier);
        }
      }
      if (!Enum.TryParse(name, true, out KeyCode code) || int.TryParse(name, out _))
      {
        throw new FormatException("Unknown key: " + name);
      }
      key.keyCode = code;
      keys.Add(key);
    }
    return keys;
  }
}
