/// <summary>
/// Kinds of request an ability selection can be opened for, in declaration order.
/// </summary>
public enum AbilitySelectRequestType
{
	Delete,
	CopyAbility,
	View,
	Transpose,
	Transmutations,
}
