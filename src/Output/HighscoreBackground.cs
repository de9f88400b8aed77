/*
 * Shows a Showable when the score controller reports that the high score has been reached,
 * listening only while enabled.
 */
using H.Games.BBQCoaster.Scripts.Gameplay;
using H.Games.BBQCoaster.Scripts.Gameplay.Common;
using UnityEngine;

namespace H.Games.BBQCoaster.Scripts.Output
{
    public class HighscoreBackground : MonoBehaviour
    {
        #region Private Variables

        [SerializeField]
        private ScoreController scoreController;

        [SerializeField]
        private Showable showable;

        #endregion

        #region Callbacks

        private void OnEnable()
        {
            scoreController.OnHighScoreReached += ProcessHighscoreReached;
        }

        private void OnDisable()
        {
            // Skips unsubscribing if the score controller is already gone while the scene is torn
            // down.
            if (scoreController != null)
            {
                scoreController.OnHighScoreReached -= ProcessHighscoreReached;
            }
        }

        #endregion

        #region Private methods

        private void ProcessHighscoreReached()
        {
            showable.Show();
        }

        #endregion
    }
}
