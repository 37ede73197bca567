/// <summary>
/// Which participant a reaction is aimed at: the caster, the action's source, or the action's
/// target.
/// </summary>
public enum ReactionTarget
{
	Caster,
	ActionSource,
	ActionTarget
}
