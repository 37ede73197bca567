/// <summary>
/// Kinds of input device: None is 0, then Keyboard and Mouse.
/// </summary>
public enum InputType
{
	None,
	Keyboard,
	Mouse
}
