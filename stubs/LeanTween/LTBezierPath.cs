// Stand-in for LeanTween 2.4x (global namespace): LTBezierPath, cubic Bezier curves read from the points in
// groups of four, in LeanTween's order: start, end control, start control, end.
using UnityEngine;

public class LTBezierPath
{
	private readonly Vector3[] _pts;

	public LTBezierPath(Vector3[] pts_)
	{
		_pts = pts_;
	}

	/// <summary>
	/// The point at ratio 0..1 along the path, each curve taking an equal share of the ratio.
	/// </summary>
	internal Vector3 Point(float ratio)
	{
		int curves = _pts.Length / 4;
		float t = Mathf.Clamp01(ratio) * curves;
		int i = Mathf.Min((int)t, curves - 1);
		float u = t - i;
		float v = 1f - u;
		Vector3 start = _pts[i * 4];
		Vector3 endControl = _pts[i * 4 + 1];
		Vector3 startControl = _pts[i * 4 + 2];
		Vector3 end = _pts[i * 4 + 3];
		return (v * v * v) * start + (3f * v * v * u) * startControl + (3f * v * u * u) * endControl + (u * u * u) * end;
	}
}
