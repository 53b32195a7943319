// Stand-in for LeanTween 2.4x (global namespace): LTSpline, a Catmull-Rom path through the given points whose
// first and last points only steer the ends.
using UnityEngine;

public class LTSpline
{
	private readonly Vector3[] _pts;

	public LTSpline(Vector3[] pts)
	{
		_pts = pts;
	}

	/// <summary>
	/// The point at ratio 0..1 along the path, each segment taking an equal share of the ratio.
	/// </summary>
	internal Vector3 Point(float ratio)
	{
		int segments = _pts.Length - 3;
		float t = Mathf.Clamp01(ratio) * segments;
		int i = Mathf.Min((int)t, segments - 1);
		float u = t - i;
		Vector3 a = _pts[i];
		Vector3 b = _pts[i + 1];
		Vector3 c = _pts[i + 2];
		Vector3 d = _pts[i + 3];
		return 0.5f * ((2f * b) + (c - a) * u + (2f * a - 5f * b + 4f * c - d) * (u * u) + (3f * b - a - 3f * c + d) * (u * u * u));
	}

	/// <summary>The path length, measured over 20 steps a segment.</summary>
	internal float Length()
	{
		int steps = (_pts.Length - 3) * 20;
		float length = 0f;
		Vector3 previous = Point(0f);
		for (int i = 1; i <= steps; i++)
		{
			Vector3 next = Point((float)i / steps);
			length += Vector3.Distance(previous, next);
			previous = next;
		}
		return length;
	}
}
