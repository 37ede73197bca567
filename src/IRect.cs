/// <summary>
/// Integer rectangle stored as left, bottom, right and top edges; the second constructor takes
/// these from two corner points.
/// </summary>
public struct IRect
{
	public IRect(int initLeft, int initBottom, int initRight, int initTop)
	{
		leftX = initLeft;
		bottomY = initBottom;
		rightX = initRight;
		topY = initTop;
	}

	public IRect(IVector2 bottomLeft, IVector2 topRight)
	{
		leftX = bottomLeft.x;
		bottomY = bottomLeft.y;
		rightX = topRight.x;
		topY = topRight.y;
	}

	public int leftX;
	public int bottomY;
	public int rightX;
	public int topY;
}
