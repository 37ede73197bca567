/// <summary>
/// Ways to choose an automatic ability's target; UseBest is the default value.
/// </summary>
public enum AutoAbilityTargetMethod
{
	UseBest,
	UseGoodRandom,
	UseRandom,
	UseOriginal,
	UseTargetEntity,
	UseTargetEntityIfGood,
}
