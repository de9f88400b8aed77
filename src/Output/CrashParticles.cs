/*
 * Spawns a new copy of a prefab at the target's position plus an offset whenever the player's
 * landing controller reports a crash above a threshold. The subscription lasts only from OnEnable
 * to OnDisable.
 */
using H.Games.BBQCoaster.Scripts.Gameplay.Player;
using UnityEngine;

namespace H.Games.BBQCoaster.Scripts.Output
{
    public class CrashParticles : MonoBehaviour
    {
        #region Private Variables

        /// <summary>
        /// Only crash values strictly greater than this spawn the prefab.
        /// </summary>
        [SerializeField]
        private float minShowValue;

        [SerializeField]
        private Vector3 offset;
        
        [SerializeField]
        private GameObject template;

        [SerializeField]
        private PlayerLandingController playerLandingController;

        [SerializeField]
        private Transform target;

        #endregion

        #region Callbacks

        private void Start()
        {
        }

        private void OnEnable()
        {
            playerLandingController.OnCrashed += ProcessPlayerCrashed;
        }

        private void OnDisable()
        {
            if (playerLandingController != null)
            {
                playerLandingController.OnCrashed -= ProcessPlayerCrashed;
            }
        }

        #endregion

        #region Private methods

        private void ProcessPlayerCrashed(float crashValue)
        {
            if (crashValue > minShowValue)
            {
                // Each qualifying crash creates its own instance, placed from the target's
                // position at that moment, e.g. target at (2,0,0) with offset (0,1,0) puts it at
                // (2,1,0).
                GameObject container = Instantiate(template);
                container.transform.position = target.position + offset;
            }
        }

        #endregion
    }
}
