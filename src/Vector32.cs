/// <summary>The coefficients of a line aX + bY + c = 0, filled in place by SegmentGeometry.</summary>
public class Vector32
{
	public float X;

	public float Y;

	public float Z;
}
