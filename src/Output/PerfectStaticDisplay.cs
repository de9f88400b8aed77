/*
 * Shows the inherited "perfect" display whenever a perfect flight score or, if one is assigned, an
 * obstacle center bonus is reported. Both events lead to the same handler, which starts the base
 * class's ShowDelayed coroutine. Subscriptions follow the component's enabled state, so the
 * display only reacts while enabled.
 */
using H.Games.BBQCoaster.Scripts.Gameplay;
using UnityEngine;
using UnityEngine.Events;

namespace H.Games.BBQCoaster.Scripts.Output
{
    public class PerfectStaticDisplay : PerfectDisplay
    {
        [Header("Dependencies")]
        [SerializeField] private FlightScoreController flightScoreController;
        [SerializeField] private ObstacleCenterScoreController obstacleCenterScoreController;
        
        private void Awake()
        {
            // Sets up the inherited animator and wait object in Awake, so they exist before
            // OnEnable can subscribe and any event can start the coroutine.
            animator = GetComponent<Animator>();

            showDelayEnumerator = new WaitForSeconds(delay);
        }

        private void OnEnable()
        {
            // The flight score controller is required here: it is not null-checked, unlike the
            // optional obstacle controller below.
            flightScoreController.OnPerfectScored += ProcessPerfectScored;

            if (obstacleCenterScoreController != null)
            {
                obstacleCenterScoreController.OnObstacleBonus += ProcessPerfectScored;
            }
        }

		private void OnDisable()
        {
            if (flightScoreController != null)
            {
                flightScoreController.OnPerfectScored -= ProcessPerfectScored;
            }
            
            if (obstacleCenterScoreController != null)
            {
                obstacleCenterScoreController.OnObstacleBonus -= ProcessPerfectScored;
            }
        }

        /// <summary>
        /// Matches the events' (score, multiplier) signature and ignores both values, so every
        /// event shows the same display.
        /// </summary>
        private void ProcessPerfectScored(int score, int multiplier)
        {
            ProcessPerfectScored();
        }
        
        private void ProcessPerfectScored()
        {
            StartCoroutine(ShowDelayed());
        }
    }
}
