/*
 * Freezes and restores Time.timeScale, remembering the scale in effect at the first Pause so that
 * repeated Pause calls cannot overwrite it with 0.
 */
using UnityEngine;

namespace H.Games.BBQCoaster.Scripts.Core
{
    public class PauseController : MonoBehaviour
    {
        private bool paused;
        private float prevTimeScale;

        #region Methods
        public void Pause()
        {
            if (!paused)
            {
                paused = true;
                prevTimeScale = Time.timeScale;
                Time.timeScale = 0f;
            }
        }

        public void Unpause()
        {
            if (paused)
            {
                paused = false;
                Time.timeScale = prevTimeScale;
            }
        }

        /// <summary>
        /// Ignores the remembered scale and always clears paused, so it works whether or not Pause
        /// was called.
        /// </summary>
        public void ForceUnpause(float timeScale)
        {
            paused = false;
            Time.timeScale = timeScale;
        }
        #endregion
    }
}
