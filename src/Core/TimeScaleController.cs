/*
 * Sets Unity's global Time.timeScale from the score. The range from the config maps the score
 * earned since the last reset to a time scale. It is worked out again on every score update and on
 * Reset. Start must load the config before either of these runs; otherwise timeScale and
 * continueRatio keep their default values.
 */
using DG.Tweening;
using H.Games.BBQCoaster.Scripts.Configs;
using H.Games.BBQCoaster.Scripts.Gameplay;
using H.Games.BBQCoaster.Scripts.Gameplay.Common;
using UnityEngine;

namespace H.Games.BBQCoaster.Scripts.Core
{
	public class TimeScaleController : MonoBehaviour, IResettable
	{
		[Header("Dependencies")]
		[SerializeField] private ScoreController scoreController;

		private Maths.ExtendedFloatRange timeScale;
		private float continueRatio;
		private long baseScore;

		public float CurrentTimeScale => timeScale.GetValue(scoreController.Score - baseScore);

		private void Start()
		{
			var config = CalsaLio.API.HApi.Utils.GetConfig<BBQCoasterCustomConfig>();
			if (config != null)
			{
				continueRatio = config.TimeScaleContinueRatio;
				timeScale = config.TimeScale;
			}
			else
			{
				Debug.LogError("Custom config not found.");
			}
		}

		public void Reset()
		{
			// Part of the current score becomes the new base. For example, score 1000 with ratio
			// 0.5 gives base 500, so CurrentTimeScale is then read at 500 instead of 1000.
			baseScore = (long)(scoreController.Score * continueRatio);
			UpdateTimeScale();
		}

		private void OnEnable()
		{
			scoreController.OnScoreUpdated += ProcessScoreUpdated;
		}

		private void OnDisable()
		{
			if (scoreController != null)
			{
				scoreController.OnScoreUpdated -= ProcessScoreUpdated;
			}
		}

		private void ProcessScoreUpdated()
		{
			UpdateTimeScale();
		}

		private void UpdateTimeScale()
		{
			Time.timeScale = CurrentTimeScale;
		}
	}
}
