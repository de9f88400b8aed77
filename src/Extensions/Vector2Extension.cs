/*
 * Rotates a Vector2 counterclockwise by an angle in degrees, using the standard rotation matrix.
 * For example, (1,0) by 90 gives about (0,1). Both methods give the same result because Vector2 is
 * a struct passed by value.
 */
using UnityEngine;

namespace H.Games.BBQCoaster.Scripts.Extensions
{
	public static class Vector2Extension
	{
		public static Vector2 GetRotated(this Vector2 vector, float degrees)
		{
			var radians = degrees * Mathf.Deg2Rad;
			var cosTheta = Mathf.Cos(radians);
			var sinTheta = Mathf.Sin(radians);

			// Both components are saved first because vector.x is overwritten before y is
			// computed.
			var x = vector.x;
			var y = vector.y;
			
			vector.x = cosTheta * x - sinTheta * y;
			vector.y = sinTheta * x + cosTheta * y;
			
			return vector;
		}

		public static Vector2 GetRotatedCopy(this Vector2 vector, float degrees)
		{
			var radians = degrees * Mathf.Deg2Rad;
			var cosTheta = Mathf.Cos(radians);
			var sinTheta = Mathf.Sin(radians);
			
			var x = vector.x;
			var y = vector.y;
			
			return new Vector2(cosTheta * x - sinTheta * y, sinTheta * x + cosTheta * y);
		}
	}
}
