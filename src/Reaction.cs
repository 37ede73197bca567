/// <summary>
/// How one party regards another: NonTarget is 0, Hostile is 1 and Friendly is 2.
/// </summary>
public enum Reaction
{
	NonTarget,
	Hostile,
	Friendly
}
