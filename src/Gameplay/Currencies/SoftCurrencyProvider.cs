/*
 * Rolls a random value against the probability at the part's start x. On success, places one
 * pooled currency at each offset from the midpoint of the part.
 */
using H.Games.BBQCoaster.Scripts.Paths;
using UnityEngine;

namespace H.Games.BBQCoaster.Scripts.Gameplay.Currencies
{
	public class SoftCurrencyProvider : MonoBehaviour
	{
		[SerializeField] private SoftCurrencyManager softCurrencyManager;

		public void TrySpawnCurrencies(SoftCurrencyData data, Part part)
		{
			var value = Random.value;
			if (value < data.Probability.GetValue(part.Start.x))
			{
				SpawnCurrencies(data, part);
			}
		}

		private void SpawnCurrencies(SoftCurrencyData data, Part part)
		{
			foreach (var position in data.Positions)
			{
				var currency = softCurrencyManager.GetNext();
				// With part start (0,0), end (10,2) and offset (0,1,0), the coin lands at (5,2).
				currency.transform.position = (part.Start + part.End) / 2 + position;
			}
		}
	}
}
