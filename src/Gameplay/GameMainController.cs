/*
 * Ends the game through GameplayController when the player dies. PrepareGame and ContinueGame are
 * coroutines that wait on whatever ContinueController's Prepare and Reset return. They only take
 * effect when started with StartCoroutine or yielded from another coroutine.
 */
using System.Collections;
using H.Games.BBQCoaster.Scripts.Core;
using H.Games.BBQCoaster.Scripts.Gameplay.Player;
using UnityEngine;

namespace H.Games.BBQCoaster.Scripts.Gameplay
{
	public class GameMainController : MonoBehaviour
	{
		[Header("Dependencies")]
		[SerializeField] private ContinueController continueController;
		[SerializeField] private GameplayController gameplayController;
		[SerializeField] private PlayerHealthController playerHealthController;

		private void OnEnable()
		{
			playerHealthController.OnPlayerDied += ProcessPlayerDied;
		}

		private void OnDisable()
		{
			if (playerHealthController != null)
			{
				playerHealthController.OnPlayerDied -= ProcessPlayerDied;
			}
		}

		private void ProcessPlayerDied()
		{
			gameplayController.EndGame();
		}

		public IEnumerator PrepareGame()
		{
			yield return continueController.Prepare();
		}

		public IEnumerator ContinueGame()
		{
			yield return continueController.Reset();
		}
	}
}
