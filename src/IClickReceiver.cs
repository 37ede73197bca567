/// <summary>
/// Marks a receiver of mouse clicks; InputManager hands queued clicks only to the newest one
/// registered.
/// </summary>
public interface IClickReceiver
{
}
