/// <summary>
/// Marks a receiver of the main keyboard and scroll input; InputManager hands queued events only to
/// the newest one registered.
/// </summary>
public interface IMainInputReceiver
{
}
