/// <summary>
/// Lifecycle of a network request, from NotInitiated through InProgress to Success or Failure.
/// </summary>
public enum NetworkRequestStatus
{
	NotInitiated,
	InProgress,
	Success,
	Failure
}
