/*
 * Turns the trail on only when player health is below this switcher's number plus 1.5. It updates
 * on each health event and uses MaxHealth at Start and on Reset. With number 1, a health of 2
 * shows the trail (2 < 2.5) and a health of 3 hides it.
 */
using H.Games.BBQCoaster.Scripts.Gameplay.Common;
using UnityEngine;

namespace H.Games.BBQCoaster.Scripts.Gameplay.Player
{
    [RequireComponent(typeof(TrailRenderer))]
    public class TrolleyTrailSwitcher : MonoBehaviour, IResettable
    {
        #region Fields

        [Header("Settings")]
        [SerializeField] private int number;

        [Header("Dependencies")]
        [SerializeField] private PlayerHealthController playerHealthController;

        private TrailRenderer trailRenderer;

        #endregion

        #region UnityMethods

        private void Awake()
        {
            trailRenderer = GetComponent<TrailRenderer>();
        }

        private void Start()
        {
            // Assumes full health at start. This reads MaxHealth rather than the current value.
            UpdateTrail(playerHealthController.MaxHealth);
        }

        public void Reset()
        {
            UpdateTrail(playerHealthController.MaxHealth);
        }

        private void OnEnable()
        {
            playerHealthController.OnPlayerHealthUpdated += ProcessPlayerHealthUpdated;
        }

        private void OnDisable()
        {
            if (playerHealthController != null)
            {
                playerHealthController.OnPlayerHealthUpdated -= ProcessPlayerHealthUpdated;
            }
        }

        #endregion

        #region Methods

        private void ProcessPlayerHealthUpdated(float health)
        {
            UpdateTrail(health);
        }

        private void UpdateTrail(float health)
        {
            trailRenderer.enabled = (health < number + 1.5f);
        }

        #endregion
    }
}
