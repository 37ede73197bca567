using UnityEngine;
using Xunit;

/// <summary>
/// The game's input rules (the input manager's receivers, a confirmation request's keys), in the
/// host's scene (built once for this process, standing at character creation).
/// </summary>
public class InputTests
{
  private sealed class Receiver : IMainInputReceiver
  {
  }

  static InputTests()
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
  public void EscapeDoesNotAnswerAConfirmationRequestThatDoesNotAllowIt()
  {
    int yes = 0;
    int no = 0;
    ConfirmationRequest request = ((GameObject)Object.Instantiate(Resources.Load("Prefabs/UI/Components/ConfirmationRequest"))).GetComponent<ConfirmationRequest>();
    request.Initialize("Proceed? (Y or N)", MessageColor.Caution, false, answer => { if (answer) yes++; else no++; });
    Assert.Same(request, InputManager.TopInputRequester());

    KeyUp(KeyCode.Escape);
    Assert.True(request != null);
    Assert.Equal((0, 0), (yes, no));
    KeyUp(KeyCode.N);
  }
}
