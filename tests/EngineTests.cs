using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>
/// The engine stand-in's object model as the game's code uses it, in the host's scene (built once
/// for this process, standing at character creation).
/// </summary>
public class EngineTests
{
  private sealed class Receiver : IMainInputReceiver
  {
  }

  static EngineTests()
  {
    Program.Start();
    Program.Settle();
  }

  private static void KeyUp(KeyCode key)
  {
    Engine.QueueEvent(new UnityEngine.Event { type = EventType.KeyUp, keyCode = key });
    Engine.RunFrame(Program.k_frameStep);
    Engine.RunFrame(Program.k_frameStep);
  }

  [Fact]
  public void InputManagerHandsKeysOnlyToTheTopReceiver()
  {
    Receiver below = new Receiver();
    Receiver top = new Receiver();
    InputManager.RegisterInputReceiver(below);
    InputManager.RegisterInputReceiver(top);
    try
    {
      // A lone modifier is not queued, and the keypad's Enter comes as Return.
      KeyUp(KeyCode.LeftShift);
      KeyUp(KeyCode.KeypadEnter);
      Assert.Null(InputManager.GetNextInputEvent(below));
      Assert.Equal(KeyCode.Return, InputManager.GetNextInputEvent(top).keyCode);
      Assert.Null(InputManager.GetNextInputEvent(top));
    }
    finally
    {
      InputManager.UnregisterInputReceiver(top);
      InputManager.UnregisterInputReceiver(below);
    }
  }

  [Fact]
  public void ConfirmationRequestFromResourcesAnswersOnceAndIsGone()
  {
    int yes = 0;
    int no = 0;
    ConfirmationRequest request = ((GameObject)Object.Instantiate(Resources.Load("Prefabs/UI/Components/ConfirmationRequest"))).GetComponent<ConfirmationRequest>();
    request.Initialize("Proceed? (Y or N)", MessageColor.Caution, false, answer => { if (answer) yes++; else no++; });
    Assert.Same(request, InputManager.TopInputRequester());

    // Escape does not answer a request that does not allow it.
    KeyUp(KeyCode.Escape);
    Assert.True(request != null);
    KeyUp(KeyCode.Y);
    KeyUp(KeyCode.Y);
    Assert.Equal((1, 0), (yes, no));
    Assert.True(request == null);
    Assert.NotSame(request, InputManager.TopInputRequester());
  }

  [Fact]
  public void InstantiatedLevelTemplateKeepsItsArchitectInsideTheCopy()
  {
    GameObject template = (GameObject)Resources.Load("Prefabs/Level/Forest");
    Level copy = ((GameObject)Object.Instantiate(template)).GetComponent<Level>();
    object architect = typeof(Level).GetField("m_architect", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(copy);

    Assert.Equal("Forest(Clone)", copy.name);
    Assert.Same(copy.GetComponent<Architect>(), architect);
    Assert.NotSame(template.GetComponent<Architect>(), architect);
    // The template stays outside the scene: only the copy is found.
    Assert.Same(copy, Object.FindObjectOfType<Level>());

    Object.DestroyImmediate(copy.gameObject);
    Assert.True(copy == null);
    Assert.Null(Object.FindObjectOfType<Level>());
  }
}
