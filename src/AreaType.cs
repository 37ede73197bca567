/// <summary>
/// Area shapes an effect can cover; None is first and so the default.
/// </summary>
public enum AreaType
{
	None,
	Circle,
	Cone,
	Line,
	Burst,
	EnemyChain,
	SelfLine,
}
