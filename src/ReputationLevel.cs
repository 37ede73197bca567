/// <summary>
/// Signed reputation scale from VeryBad at -2 to VeryGood at 2, with Neutral at 0.
/// </summary>
public enum ReputationLevel
{
	VeryGood = 2,
	Good = 1,
	Neutral = 0,
	Bad = -1,
	VeryBad = -2
}
