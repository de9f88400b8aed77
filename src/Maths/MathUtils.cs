namespace H.Games.BBQCoaster.Scripts.Maths
{
	public static class MathUtils
	{
		/// <summary>
		/// Tolerance for lengths that count as zero.
		/// </summary>
		public const float Epsilon = 0.0001f;
	}
}
