/*
 * Keeps a progress bar in step with player health by listening for health updates while enabled.
 */
using H.Games.BBQCoaster.Scripts.Gameplay.Player;
using UnityEngine;

namespace H.Games.BBQCoaster.Scripts.Output
{
    public class PlayerHealthDisplay : MonoBehaviour
    {
        [Header("Dependencies")]
        [SerializeField] private ProgressBar progressBar;
        [SerializeField] private PlayerHealthController playerHealthController;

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

        private void ProcessPlayerHealthUpdated(float health)
        {
            if (progressBar.isActiveAndEnabled)
            {
                // Turns health into a fraction of MaxHealth, so health 30 with MaxHealth 120 sets
                // progress 0.25. Updates are skipped while the bar is inactive.
                progressBar.SetProgress(health / playerHealthController.MaxHealth);
            }
        }
    }
}
