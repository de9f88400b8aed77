/*
 * Scores time in the air. A jump starts a flight. While the player is alive, flying and not upside
 * down, each scoreInteval after minScoredFlightDuration adds points in proportion to speed. A
 * simple landing adds the points to ScoreController at once. A perfect landing passes them to a
 * coroutine that counts up to the multiplied value before adding it. Death throws the points away.
 */
using System.Collections;
using H.Games.BBQCoaster.Scripts.Gameplay.Player;
using UnityEngine;
using UnityEngine.Events;

namespace H.Games.BBQCoaster.Scripts.Gameplay
{
	public class FlightScoreController : MonoBehaviour
	{
		public UnityAction<int> OnSimpleScored;
		public UnityAction<int, int> OnPerfectScored;
	
		public UnityAction<int> OnScoreUpdated;
		public UnityAction<int> OnPerfectScoreUpdated;
		public UnityAction OnScoreCanceled;
		
		[Header("Settings")]
		[SerializeField] private float minScoredFlightDuration;
		[SerializeField] private float scoreInteval;
		[SerializeField] private float scoreMultiplier;
		
		[Header("Perfect Settings")]
		[SerializeField] private float perfectDelay;
		[SerializeField] private float perfectDuration;
		[SerializeField] private float perfectInterval;
		[SerializeField] private int perfectScoreMultiplier = 2;
		
		[Header("Dependencies")]
		[SerializeField] private Rigidbody2D playerBody;
		[SerializeField] private PlayerController playerController;
		[SerializeField] private PlayerViewController playerViewController;
		[SerializeField] private PlayerHealthController playerHealthController;
		[SerializeField] private PlayerLandingController playerLandingController;
		[SerializeField] private ScoreController scoreController;

		private bool flying;
		
		private float flightScore;
		private float time;

		private bool Flying
		{
			get => flying;
			set
			{
				// Every assignment is forwarded to PlayerController.SetFlying, even when the value
				// has not changed.
				flying = value;
				playerController.SetFlying(value);
			}
		}

		private WaitForSeconds perfectDelayEnumerator;
		private WaitForSeconds perfectIntervalEnumerator;

		private void Awake()
		{
			// The waits are built once, so changing perfectDelay or perfectInterval after Awake
			// has no effect.
			perfectDelayEnumerator = new WaitForSeconds(perfectDelay);
			perfectIntervalEnumerator = new WaitForSeconds(perfectInterval);
		}

		private void OnEnable()
		{
			playerController.OnJumped += ProcessJumped;
			playerLandingController.OnSimpleLanded += ProcessSimpleLanded;
			playerLandingController.OnPerfectLanded += ProcessPerfectLanded;
			playerHealthController.OnPlayerDied += ProcessPlayerDied;
		}

		private void OnDisable()
		{
			if (playerController != null)
			{
				playerController.OnJumped -= ProcessJumped;
			}
			
			if (playerLandingController != null)
			{
				playerLandingController.OnSimpleLanded -= ProcessSimpleLanded;
				playerLandingController.OnPerfectLanded -= ProcessPerfectLanded;
			}
			
			if (playerHealthController != null)
			{
				playerHealthController.OnPlayerDied -= ProcessPlayerDied;
			}
		}

		private void ProcessJumped()
		{
			// Jumps while dead are ignored, so no flight starts after death.
			if (playerHealthController.Health > 0)
			{
				time = 0.0f;
				flightScore = 0.0f;
				Flying = true;
			}
		}

		private void ProcessSimpleLanded()
		{
			if (playerHealthController.Health > 0)
			{
				Flying = false;

				if (flightScore > 0)
				{
					scoreController.IncreaseScore(Mathf.RoundToInt(flightScore));
					OnSimpleScored?.Invoke(Mathf.RoundToInt(flightScore));
					
					// Resets and reports zero so that listeners showing the running score clear
					// it.
					flightScore = 0;
					OnScoreUpdated?.Invoke(Mathf.RoundToInt(flightScore));
				}
			}
		}

		private void ProcessPerfectLanded()
		{
			if (playerHealthController.Health > 0)
			{
				Flying = false;

				if (flightScore > 0)
				{
					OnPerfectScored?.Invoke(Mathf.RoundToInt(flightScore), perfectScoreMultiplier);
					StartCoroutine(UpdateToPerfect());
				}
			}
		}

		private IEnumerator UpdateToPerfect()
		{
			var defaultScore = flightScore;
			var perfectScore = flightScore * perfectScoreMultiplier;
			// The count-up keeps its own value, so a new flight started meanwhile scores from zero.
			float shownScore;
			flightScore = 0;
			
			yield return perfectDelayEnumerator;
			
			var updateTime = 0f;
			while (updateTime < perfectDuration)
			{
				// With 10 points, multiplier 2, duration 1 and interval 0.25, this shows 10, 12,
				// 15 and 17; then 20 is added.
				shownScore = Mathf.FloorToInt(Mathf.Lerp(defaultScore, perfectScore, updateTime / perfectDuration));
				OnPerfectScoreUpdated?.Invoke(Mathf.RoundToInt(shownScore));
				
				yield return perfectIntervalEnumerator;
				
				updateTime += perfectInterval;
			}

			shownScore = perfectScore;
			// Only the final multiplied value goes into the score; the earlier values are for
			// display only.
			scoreController.IncreaseScore(Mathf.RoundToInt(shownScore));
			OnPerfectScoreUpdated?.Invoke(Mathf.RoundToInt(shownScore));
			
			yield return perfectIntervalEnumerator;

			shownScore = 0;
			OnPerfectScoreUpdated?.Invoke(Mathf.RoundToInt(shownScore));
		}

		private void ProcessPlayerDied()
		{
			Flying = false;

			// Cancellation is raised only if points were pending.
			if (flightScore > 0)
			{
				flightScore = 0;
				OnScoreCanceled?.Invoke();
			}
		}

		private void Update()
		{
			if (playerHealthController.Health > 0 && Flying && !playerViewController.IsUpSideDown())
			{
				UpdateFlying();
			}
		}

		private void UpdateFlying()
		{
			time += Time.deltaTime;
			// Scoring starts once time passes minScoredFlightDuration plus scoreInteval, with at
			// most one tick per frame. With a minimum of 0.5 and an interval of 0.2, the first
			// tick comes after 0.7 seconds. The subtraction then keeps time near 0.5, so the next
			// tick comes about 0.2 seconds later.
			var time2Score = time - minScoredFlightDuration;
			if (time2Score > 0 && time2Score > scoreInteval)
			{
				IncreaseScore();
				time -= scoreInteval;
			}
		}

		private void IncreaseScore()
		{
			// For example, multiplier 0.5 at speed 8 adds 4.
			flightScore += scoreMultiplier * playerBody.velocity.magnitude;
			OnScoreUpdated?.Invoke(Mathf.RoundToInt(flightScore));
		}
	}
}
