/*
 * Holds an alwaysContinue flag that other code can read but not set. Each button click goes
 * through a private delegate, so the flag flips only while the component is enabled and
 * subscribed.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace H.Games.BBQCoaster.Scripts.Customizing
{
	public class GameCustomizing : MonoBehaviour
	{
		[SerializeField] private bool alwaysContinue;
		[SerializeField] private Button alwaysContinueButton;
		
		private UnityAction onAlwaysContinueClicked;

		public bool AlwaysContinue => alwaysContinue;

		private void Start()
		{
			// The lambda reads the delegate when the click happens, so handlers added in OnEnable
			// still run.
			alwaysContinueButton.onClick.AddListener(() => onAlwaysContinueClicked?.Invoke());
		}

		private void OnEnable()
		{
			onAlwaysContinueClicked += ProcessAlwaysContinueClicked;
		}

		private void OnDisable()
		{
			onAlwaysContinueClicked -= ProcessAlwaysContinueClicked;
		}
		
		private void ProcessAlwaysContinueClicked()
		{
			alwaysContinue = !alwaysContinue;
		}
	}
}
