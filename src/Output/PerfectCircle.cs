/*
 * On each perfect landing, moves this object to the target's current position and shows its
 * Showable, so the effect appears where the landing happened.
 */
using H.Games.BBQCoaster.Scripts.Gameplay.Common;
using H.Games.BBQCoaster.Scripts.Gameplay.Player;
using UnityEngine;

namespace H.Games.BBQCoaster.Scripts.Output
{
    public class PerfectCircle : MonoBehaviour
    {
        #region Private Variables

        [SerializeField]
        private PlayerLandingController playerLandingController;

        [SerializeField]
        private Transform target;

        [SerializeField]
        private Showable showable;

        #endregion

        #region Callbacks

        private void OnEnable()
        {
            playerLandingController.OnPerfectLanded += ProcessPlayerPerfectLanded;
        }

        private void OnDisable()
        {
            // Skips unsubscribing if the landing controller was destroyed first during teardown.
            if (playerLandingController != null)
            {
                playerLandingController.OnPerfectLanded -= ProcessPlayerPerfectLanded;
            }
        }

        #endregion

        #region Processing

        private void ProcessPlayerPerfectLanded()
        {
            // Moved before Show, so the effect does not appear at its previous spot.
            transform.position = target.transform.position;
            showable.Show();
        }

        #endregion
    }
}
