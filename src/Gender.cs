/// <summary>
/// Genders Neuter, Female and Male; Neuter is first and so the default.
/// </summary>
public enum Gender
{
	Neuter,
	Female,
	Male,
}
