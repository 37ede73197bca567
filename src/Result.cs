/// <summary>
/// Base for queued game effects: three behavior flags plus Process, returning completion status.
/// </summary>
public abstract class Result
{
	protected Result()
	{

	}

	public abstract bool forceNextFrame
	{
		get;
	}

	public abstract bool heavy
	{
		get;
	}

	public abstract bool requiresPlayerInput
	{
		get;
	}

	public abstract bool Process();
}
