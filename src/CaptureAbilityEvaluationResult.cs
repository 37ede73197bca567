/// <summary>
/// Outcomes of evaluating a capture ability: no problem, aim risk or certain violation.
/// </summary>
public enum CaptureAbilityEvaluationResult
{
	NoProblem,
	AimRisk,
	CertainViolation
}
