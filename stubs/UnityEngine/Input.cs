// Stand-in for the Unity engine: input events (the engine's IMGUI Event), key codes with the
// engine's numeric values, and the mouse position.
namespace UnityEngine
{
  public enum EventType
  {
    MouseDown = 0,
    MouseUp = 1,
    KeyDown = 4,
    KeyUp = 5,
    ScrollWheel = 6,
  }

  public enum KeyCode
  {
    None = 0,
    Backspace = 8,
    Tab = 9,
    Return = 13,
    Escape = 27,
    Space = 32,
    Comma = 44,
    Minus = 45,
    Period = 46,
    Slash = 47,
    Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
    Semicolon = 59,
    Less = 60,
    Equals = 61,
    Greater = 62,
    Backslash = 92,
    BackQuote = 96,
    A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
    Delete = 127,
    Keypad0 = 256, Keypad1, Keypad2, Keypad3, Keypad4, Keypad5, Keypad6, Keypad7, Keypad8, Keypad9,
    KeypadMinus = 269,
    KeypadEnter = 271,
    UpArrow = 273, DownArrow, RightArrow, LeftArrow,
    Home = 278, End, PageUp, PageDown,
    F1 = 282,
    F5 = 286,
    F10 = 291, F11, F12,
    Numlock = 300,
    CapsLock = 301,
    RightShift = 303, LeftShift, RightControl, LeftControl, RightAlt, LeftAlt,
  }

  public class Event
  {
    public Event()
    {
    }

    public Event(Event other)
    {
      type = other.type;
      keyCode = other.keyCode;
      shift = other.shift;
      control = other.control;
      capsLock = other.capsLock;
      button = other.button;
      delta = other.delta;
    }

    /// <summary>The event that OnGUI is being sent for.</summary>
    public static Event current { get; internal set; }

    public EventType type { get; set; }
    public KeyCode keyCode { get; set; }
    public bool shift { get; set; }
    public bool control { get; set; }
    public bool capsLock { get; set; }
    public int button { get; set; }
    public Vector2 delta { get; set; }
    public bool isKey => type == EventType.KeyDown || type == EventType.KeyUp;
    public bool isMouse => type == EventType.MouseDown || type == EventType.MouseUp;

    /// <summary>A key event; the key is named by its KeyCode name, or none when the string is empty.</summary>
    public static Event KeyboardEvent(string key)
    {
      Event result = new Event { type = EventType.KeyDown };
      if (System.Enum.TryParse(key, true, out KeyCode code))
      {
        result.keyCode = code;
      }
      return result;
    }
  }

  public static class Input
  {
    public static Vector3 mousePosition { get; set; }
  }
}
