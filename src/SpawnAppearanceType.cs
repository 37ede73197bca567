/// <summary>
/// Ways a spawn can appear: SightEdge is 0 and WarpIn is 1.
/// </summary>
public enum SpawnAppearanceType
{
	SightEdge,
	WarpIn
}
