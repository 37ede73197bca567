/// <summary>
/// Results of checking whether a capture is valid; NoProblem is the default.
/// </summary>
public enum CaptureValidityResult
{
	NoProblem,
	NoLongerPossible,
	AlreadyHave,
	Distrust,
	OtherSummoner,
	PlayerCannotTalk,
	TargetCannotTalk,
	ExtraRequirementFailed
}
