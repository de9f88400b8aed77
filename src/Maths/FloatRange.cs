using UnityEngine;

namespace H.Games.BBQCoaster.Scripts.Maths
{
	/// <summary>
	/// A pair of floats; Min and Max are set one at a time, so neither clamps the other.
	/// </summary>
	[System.Serializable]
	public class FloatRange
	{
		public float Min;
		public float Max;

		public float Width => Max - Min;

		public float Clamp(float x)
		{
			return Mathf.Clamp(x, Min, Max);
		}

		/// <summary>
		/// t is clamped to 0..1, as in Mathf.Lerp.
		/// </summary>
		public float Lerp(float t)
		{
			return Mathf.Lerp(Min, Max, t);
		}

		public float GetRandom()
		{
			return Random.Range(Min, Max);
		}
	}
}
