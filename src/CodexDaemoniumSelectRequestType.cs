/// <summary>
/// Reasons to open a Codex Daemonium selection: viewing the codex or calling a demon.
/// </summary>
public enum CodexDaemoniumSelectRequestType
{
	ViewCodex,
	CallDemon,
}
