using UnityEngine;

namespace H.Games.BBQCoaster.Scripts.Maths
{
	public static class BeziersCurves
	{
		private const int LengthSamples = 16;

		/// <summary>
		/// Points along the Bezier curve of all the control points, about length × density of
		/// them and at least two; the first and last are exactly the end control points.
		/// </summary>
		public static Vector3[] GetCurve(Vector3[] controlPoints, float density)
		{
			var length = 0f;
			for (var i = 1; i <= LengthSamples; i++)
			{
				length += (Evaluate(controlPoints, (float)i / LengthSamples) -
				           Evaluate(controlPoints, (float)(i - 1) / LengthSamples)).magnitude;
			}

			var count = Mathf.Max(2, Mathf.RoundToInt(length * density));
			var points = new Vector3[count];
			for (var i = 1; i < count - 1; i++)
			{
				points[i] = Evaluate(controlPoints, (float)i / (count - 1));
			}

			points[0] = controlPoints[0];
			points[count - 1] = controlPoints[controlPoints.Length - 1];
			return points;
		}

		/// <summary>
		/// De Casteljau: repeated linear interpolation between neighbouring points.
		/// </summary>
		private static Vector3 Evaluate(Vector3[] controlPoints, float t)
		{
			var points = (Vector3[])controlPoints.Clone();
			for (var n = points.Length - 1; n > 0; n--)
			{
				for (var i = 0; i < n; i++)
				{
					points[i] = Vector3.LerpUnclamped(points[i], points[i + 1], t);
				}
			}

			return points[0];
		}
	}
}
