/*
 * Creates a fixed pool of currency objects in Awake and hands them out in turn. Once every object
 * has been handed out, the oldest is reused. Each collection adds its amount through HApi.Economy
 * and then raises OnSoftCurrencyCollected.
 */
using UnityEngine;
using UnityEngine.Events;

namespace H.Games.BBQCoaster.Scripts.Gameplay.Currencies
{
	public class SoftCurrencyManager : MonoBehaviour
	{
		public UnityAction OnSoftCurrencyCollected;

		[SerializeField] private int poolSize;
		[SerializeField] private GameObject template;

		private SoftCurrencyController[] items;

		private int index;

		private void Awake()
		{
			items = new SoftCurrencyController[poolSize];
			// GetNext needs poolSize above zero, because index %= 0 would throw.
			for (var i = 0; i < poolSize; i++)
			{
				var go = Instantiate(template, transform);
				items[i] = go.GetComponent<SoftCurrencyController>();
			}
		}

		private void OnEnable()
		{
			foreach (var item in items)
			{
				item.OnCollected += ProcessSoftCurrencyCollected;
			}
		}

		private void OnDisable()
		{
			foreach (var item in items)
			{
				if (item != null)
				{
					item.OnCollected -= ProcessSoftCurrencyCollected;
				}
			}
		}

		private void ProcessSoftCurrencyCollected(int amount)
		{
			CalsaLio.API.HApi.Economy.AddSoftCurrency(amount);
			OnSoftCurrencyCollected?.Invoke();
		}

		public SoftCurrencyController GetNext()
		{
			var controller = items[index];
			controller.Show();

			index++;
			// Wraps the cursor around the pool. With poolSize 3, calls return items 0, 1, 2, 0,
			// and so on, so an item that is still shown gets reused.
			index %= poolSize;
			
			return controller;
		}

		public void ResetToPosition(Vector3 position)
		{
			foreach (var item in items)
			{
				// Only items strictly left of position are hidden; items at or to the right of it
				// stay as they are.
				if (item.transform.position.x < position.x)
				{
					item.Hide();
				}
			}
		}
	}
}
