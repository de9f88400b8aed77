/*
 * Serializable spawn data: a probability that is read at a part's start x, plus offsets from the
 * part's midpoint. Both start empty.
 */
using H.Games.BBQCoaster.Scripts.Maths;
using UnityEngine;

namespace H.Games.BBQCoaster.Scripts.Gameplay.Currencies
{
	[System.Serializable]
	public class SoftCurrencyData
	{
		public ExtendedFloatRange Probability;
		public Vector3[] Positions;

		public SoftCurrencyData()
		{
			Probability = new ExtendedFloatRange();
			Positions = new Vector3[0];
		}
	}
}
