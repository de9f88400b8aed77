using System;

namespace H.Games.BBQCoaster.Scripts.Maths
{
	/// <summary>
	/// Maps an argument range linearly onto a value range, holding the end values outside it.
	/// </summary>
	[Serializable]
	public class ExtendedFloatRange
	{
		public FloatRange Argument = new FloatRange();
		public FloatRange Value = new FloatRange();

		/// <summary>
		/// With argument 0..100 and value 1..3, x = 50 gives 2 and x = 200 gives 3. The ends are
		/// checked first, so an empty argument range never divides.
		/// </summary>
		public float GetValue(float x)
		{
			if (x <= Argument.Min)
			{
				return Value.Min;
			}

			if (x >= Argument.Max)
			{
				return Value.Max;
			}

			return Value.Lerp((x - Argument.Min) / Argument.Width);
		}
	}
}
