/*
 * Drives the game lifecycle around the HApi gameplay service. One frame after Start it unpauses
 * and prepares the game, and it mirrors pause requests from HApi through PauseController. On
 * EndGame it either continues at once or shows a game-over overlay and reports a loss after a
 * delay. A continue pauses time, waits for GameMainController.ContinueGame, then restores the
 * current time scale from TimeScaleController.
 */
using CalsaLio.API;
using System.Collections;
using H.Games.BBQCoaster.Scripts.Customizing;
using H.Games.BBQCoaster.Scripts.Gameplay;
using CalsaLio;
using UnityEngine;
using UnityEngine.Events;

namespace H.Games.BBQCoaster.Scripts.Core
{
	public class GameplayController : MonoBehaviour
	{
		#region Fields
		[Header("Settings")]
		[SerializeField] private Font font;
        [SerializeField] private GameObject gameOverOverlay;
		[Header("Dependencies")]
		[SerializeField] private GameMainController gameMainController;
		[SerializeField] private PauseController pauseController;
		[SerializeField] private TimeScaleController timeScaleController;
        [Header("Customizing")]
		[SerializeField] private GameCustomizing gameCustomizing;

		private bool isQuitting;
		#endregion
        
        [SerializeField] private float loseGameDelay = 1f;
		
		#region Methods
		private void Start()
		{
            gameOverOverlay.SetActive(false);
			PrepareGame();
		}

		private void PrepareGame()
		{
			StartCoroutine(PrepareGameInternal());
		}

		private IEnumerator PrepareGameInternal()
		{
			// Waiting one frame means the Start of other objects that were active at load has
			// already run before time is unpaused and preparation begins.
			yield return null;
			
			pauseController.ForceUnpause(timeScaleController.CurrentTimeScale);

			yield return gameMainController.PrepareGame();
		}

		#region Listeners
		private void OnEnable()
		{
			HApi.Gameplay.OnGamePause += OnGamePause;
			HApi.Gameplay.OnGameContinue += OnGameContinue;
		}

		private void OnGamePause(bool isPaused)
		{
			if (isPaused)
				pauseController.Pause();
			else
				pauseController.ForceUnpause(timeScaleController.CurrentTimeScale);
		}

		private void OnGameContinue()
		{
			ContinueGame();
		}

		public void EndGame()
		{
			// With AlwaysContinue set, a loss never reaches HApi and the run continues
			// immediately.
			if (gameCustomizing.AlwaysContinue)
			{
				ContinueGame();
			}
			else
            {
                gameOverOverlay.SetActive(true);
                StartCoroutine(DelayedLoseGame());
            }
		}

        private IEnumerator DelayedLoseGame()
        {
            // WaitForSeconds uses scaled time, so while Time.timeScale is 0 the loss report waits
            // until time resumes.
            yield return new WaitForSeconds(loseGameDelay);
            
            gameOverOverlay.SetActive(false);
            HApi.Gameplay.LoseGame();
        }

		private void ContinueGame()
		{
			StartCoroutine(ContinueGameInternal());
		}

		private IEnumerator ContinueGameInternal()
		{
			// Keeps Time.timeScale at 0 for the whole continue sequence until ForceUnpause
			// restores it.
			pauseController.Pause();

			yield return gameMainController.ContinueGame();

			pauseController.ForceUnpause(timeScaleController.CurrentTimeScale);
		}

		private void OnApplicationQuit()
		{
			isQuitting = true;
		}

		private void OnDisable()
		{
			if (!isQuitting)
			{
				HApi.Gameplay.OnGamePause -= OnGamePause;
				HApi.Gameplay.OnGameContinue -= OnGameContinue;
			}
		}
		#endregion
		#endregion
	}
}
