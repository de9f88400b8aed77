/*
 * Shows a Showable whenever the player's landing controller reports a crash whose value is above a
 * set threshold. It subscribes to the crash event in OnEnable and unsubscribes in OnDisable, so it
 * reacts only while enabled.
 */
using H.Games.BBQCoaster.Scripts.Gameplay.Common;
using H.Games.BBQCoaster.Scripts.Gameplay.Player;
using UnityEngine;

namespace H.Games.BBQCoaster.Scripts.Output
{
    public class CrashBackground : MonoBehaviour
    {
        #region Private Variables

        /// <summary>
        /// Strict lower bound: with 0.5 set here, a crash value of exactly 0.5 shows nothing.
        /// </summary>
        [SerializeField]
        private float minShowValue;

        [SerializeField]
        private PlayerLandingController playerLandingController;

        [SerializeField]
        private Showable showable;

        #endregion
        
        #region Callbacks

        private void OnEnable()
        {
            playerLandingController.OnCrashed += ProcessPlayerCrashed;
        }

        private void OnDisable()
        {
            // Guards teardown, when the landing controller may already be destroyed.
            if (playerLandingController != null)
            {
                playerLandingController.OnCrashed -= ProcessPlayerCrashed;
            }
        }

        #endregion

        #region Processing

        private void ProcessPlayerCrashed(float crashValue)
        {
            if (crashValue > minShowValue)
            {
                showable.Show();
            }
        }

        #endregion
    }
}
