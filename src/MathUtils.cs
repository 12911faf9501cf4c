using UnityEngine;

public static class MathUtils
{
	/// <summary>
	/// Quadratic Bezier point at t: starts at p0, pulled toward p1, ends at p2.
	/// </summary>
	public static Vector3 Bezier2(Vector3 p0, Vector3 p1, Vector3 p2, float pT)
	{
		float u = 1f - pT;
		return u * u * p0 + 2f * u * pT * p1 + pT * pT * p2;
	}

	/// <summary>
	/// Angle in degrees from pFrom to pTo, negative when the turn around pAxis goes the other way:
	/// around Vector3.up a direction to the left of pFrom gives a negative angle.
	/// </summary>
	public static float SignedAngle(Vector3 pFrom, Vector3 pTo, Vector3 pAxis)
	{
		float angle = Vector3.Angle(pFrom, pTo);
		return Vector3.Dot(Vector3.Cross(pFrom, pTo), pAxis) < 0f ? -angle : angle;
	}
}
