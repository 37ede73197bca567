/// <summary>
/// Outcomes of applying an enchantment; NotApplied is first and so the default.
/// </summary>
public enum EnchantmentResult
{
	NotApplied,
	Bounced,
	DurationExtended,
	Applied,
}
