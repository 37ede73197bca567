/// <summary>
/// Events that can trigger a reaction: None is 0, followed by self events, an aura tick, and
/// friendly damage and affliction categories.
/// </summary>
public enum ReactionType
{
	None,
	OtherDeath,
	SelfDamaged,
	SelfMissed,
	SelfDodge,
	SelfBlock,
	SelfParry,
	AuraTick,
	FriendlyDamaged,
	FriendlyBodyAfflicted,
	FriendlyDebuffAfflicted,
	FriendlyLightDarkAfflicted,
	FriendlyMatterAfflicted,
	FriendlyMindAfflicted
}
