/*
 * Shows a Showable on each perfect landing. If showForObstacleBonus is set, it also shows it when
 * the obstacle center scorer reports a bonus. Both events share FlashBackground, which can also be
 * called directly.
 */
using H.Games.BBQCoaster.Scripts.Gameplay;
using H.Games.BBQCoaster.Scripts.Gameplay.Common;
using H.Games.BBQCoaster.Scripts.Gameplay.Player;
using UnityEngine;

namespace H.Games.BBQCoaster.Scripts.Output
{
    public class FlashingBackground : MonoBehaviour
    {
        #region Private Variables

        [SerializeField]
        private PlayerLandingController playerLandingController;

        [SerializeField]
        private ObstacleCenterScoreController obstacleCenterScoreController;

        /// <summary>
        /// Decides whether the bonus event is subscribed. OnDisable checks the same flag, so it
        /// removes only what OnEnable added.
        /// </summary>
        [SerializeField]
        private bool showForObstacleBonus;

        [SerializeField]
        private Showable showable;

        #endregion

        #region Callbacks

        private void OnEnable()
        {
            playerLandingController.OnPerfectLanded += FlashBackground;
            
            if (showForObstacleBonus)
            {
                obstacleCenterScoreController.OnObstacleBonus += FlashBackground;
            }
        }

        private void OnDisable()
        {
            // Skips unsubscribing if the landing controller is already destroyed during teardown.
            if (playerLandingController != null)
            {
                playerLandingController.OnPerfectLanded -= FlashBackground;
            }

            if (showForObstacleBonus)
            {
                obstacleCenterScoreController.OnObstacleBonus -= FlashBackground;
            }
        }

        #endregion

        #region Public methods

        public void FlashBackground()
        {
            showable.Show();
        }

        #endregion
    }
}
