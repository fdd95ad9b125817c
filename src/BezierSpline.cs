/*
 * A chain of cubic Bezier curves sharing end points: points 0-3 form the first curve, 3-6 the
 * next and so on, in this object's local space. Control points and curve points are answered in
 * world space. GetPoint spreads t from 0 to 1 evenly over the curves.
 */
using UnityEngine;

public class BezierSpline : MonoBehaviour {

	public Vector3[] points;

	public int controlPointCount {
		get { return points.Length; }
	}

	private int curveCount {
		get { return (points.Length - 1) / 3; }
	}

	public Vector3 GetControlPoint (int index) {
		return transform.TransformPoint(points[index]);
	}

	public Vector3 GetPoint (float t) {
		int i;
		if (t >= 1f) {
			// The end of the last curve.
			t = 1f;
			i = (curveCount - 1) * 3;
		}
		else {
			t = Mathf.Clamp01(t) * curveCount;
			i = (int)t;
			t -= i;
			i *= 3;
		}
		return transform.TransformPoint(Bezier.GetPoint(points[i], points[i + 1], points[i + 2], points[i + 3], t));
	}
}
