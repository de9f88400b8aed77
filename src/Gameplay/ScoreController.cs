/*
 * Adds up the run's score and pushes each new total to HApi.Gameplay.SetCurrentScore before
 * raising OnScoreUpdated. It raises OnHighScoreReached once per controller lifetime, the first
 * time the score passes the best score read from GamestateController at Start.
 */
using UnityEngine;
using UnityEngine.Events;

using H.Games.BBQCoaster.Scripts.Core;

using CalsaLio.API;

namespace H.Games.BBQCoaster.Scripts.Gameplay
{
    public class ScoreController : MonoBehaviour
    {
        #region Fields

        public UnityAction OnScoreUpdated;
        public UnityAction OnHighScoreReached;

        [Header("Dependencies")]
        [SerializeField] private GamestateController gamestateController;

        /// <summary>
        /// Exposes the int score widened to long; GetCurrentScore returns the same value as int.
        /// </summary>
        public long Score
        {
            get { return score; }
        }

        private int score;

        private int highScore;
        /// <summary>
        /// Latches after the first high-score event and is never cleared in this class, so the
        /// event fires at most once.
        /// </summary>
        private bool highScoreReached;

        #endregion

        #region UnityMethods

        private void Start()
        {
            highScore = gamestateController.BestScore;
        }

        #endregion

        #region Methods

        public void IncreaseScore(int dScore)
        {
            score += dScore;
            HApi.Gameplay.SetCurrentScore(score);

            if (OnScoreUpdated != null)
            {
                OnScoreUpdated();
            }

            // Requiring highScore > 0 means a player with no saved best gets no high-score event.
            // With a best of 50, the event fires when the score first goes from 50 to anything
            // above it.
            if (!highScoreReached && score > highScore && highScore > 0)
            {
                highScoreReached = true;
                if (OnHighScoreReached != null)
                {
                    OnHighScoreReached();
                }
            }
        }

        public int GetCurrentScore()
        {
            return score;
        }

        #endregion
    }
}
