// Stand-in for the Unity engine: what the engine's player loop does, as calls for the host
// program: load a built hierarchy into the scene, queue input events, run a frame, quit.
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace UnityEngine
{
  public static class Engine
  {
    private static readonly Queue<Event> m_events = new Queue<Event>();

    /// <summary>Puts a hierarchy that the host built into the scene, as a scene load does, and sends Awake.</summary>
    public static void Load(GameObject root) => Scene.Load(root);

    /// <summary>Whether some web request (WWW) has not finished yet.</summary>
    public static bool requestsInFlight => Volatile.Read(ref WWW.m_inFlight) > 0;

    /// <summary>How many web requests (WWW) were made since the start.</summary>
    public static int requestsMade => Volatile.Read(ref WWW.m_made);

    /// <summary>Whether the game asked to quit (Application.Quit).</summary>
    public static bool isQuitting { get; internal set; }

    /// <summary>Queues an input event for the next frame's OnGUI.</summary>
    public static void QueueEvent(Event inputEvent) => m_events.Enqueue(inputEvent);

    /// <summary>
    /// One frame: advances the clock by the step, sends Start and Update, then OnGUI once for
    /// each queued event with Event.current set to it.
    /// </summary>
    public static void RunFrame(float step)
    {
      Time.deltaTime = step;
      Time.time += step;
      Scene.Update();
      while (m_events.Count > 0)
      {
        Event.current = m_events.Dequeue();
        Scene.Broadcast("OnGUI");
      }
      Event.current = null;
      foreach (Object destroyed in Scene.m_destroyAtEndOfFrame.ToArray())
      {
        Object.DestroyImmediate(destroyed);
      }
      Scene.m_destroyAtEndOfFrame.Clear();
      Screen.EndFrame();
    }

    /// <summary>Sets a serialized field of a component or object, by its name, as the editor does.</summary>
    public static void SetField(object target, string fieldName, object value)
    {
      for (System.Type type = target.GetType(); type != null; type = type.BaseType)
      {
        System.Reflection.FieldInfo field = type.GetField(fieldName, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.DeclaredOnly);
        if (field != null)
        {
          field.SetValue(target, value);
          return;
        }
      }
      throw new System.MissingFieldException(target.GetType().Name, fieldName);
    }

    /// <summary>Sends OnApplicationQuit, as the engine does when the player closes.</summary>
    public static void Quit() => Scene.Broadcast("OnApplicationQuit");
  }
}
