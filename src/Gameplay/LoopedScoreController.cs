/*
 * While the player is alive and a Path collider lies above it, the time spent upside down is
 * turned into a pending loop score, which grows by a speed-based amount every scoreInteval
 * seconds. When the player is no longer upside down, the rounded pending score is added to
 * ScoreController and then cleared. If the player dies first, the pending score is dropped and
 * OnScoreCanceled is raised. OnScoreUpdated reports each new running total, and reports 0 after a
 * payout.
 */
using H.Games.BBQCoaster.Scripts.Gameplay.Player;
using UnityEngine;
using UnityEngine.Events;

namespace H.Games.BBQCoaster.Scripts.Gameplay
{
    public class LoopedScoreController: MonoBehaviour
    {
        public UnityAction<int> OnSimpleScored;
        public UnityAction<int> OnScoreUpdated;
        public UnityAction OnScoreCanceled;
        
        [Header("Settings")]
        [SerializeField]
        private float scoreInteval;
        [SerializeField]
        private float scoreMultiplier;
        /// <summary>
        /// Seconds spent upside down since the last award; any leftover carries over to the next
        /// interval.
        /// </summary>
        private float loopTime;
        /// <summary>
        /// Unrounded pending total; it is rounded only when reported or paid out.
        /// </summary>
        private float loopScore;

        [Header("Dependencies")]
        [SerializeField]
        private Rigidbody2D playerBody;
        [SerializeField]
        private PlayerViewController playerViewController;
        [SerializeField]
        private PlayerHealthController playerHealthController;
        [SerializeField]
        private ScoreController scoreController;

        private void OnEnable()
        {
            playerHealthController.OnPlayerDied+=ProcessPlayerDied;
        }

        private void OnDisable()
        {
            if (playerHealthController != null)
            {
                playerHealthController.OnPlayerDied-=ProcessPlayerDied;
            }
        }

        /// <summary>
        /// Cancels only when something is pending, so a death outside a loop raises no event.
        /// </summary>
        private void ProcessPlayerDied()
        {
            if (loopScore > 0)
            {
                loopTime = 0;
                loopScore = 0;
                if (OnScoreCanceled != null)
                {
                    OnScoreCanceled();
                }
            }
        }

        private void Update ()
        {
            if (playerHealthController.Health > 0)
            {
                if (playerViewController.IsUpSideDown())
                {
                    loopTime += Time.deltaTime;
                    // Subtracting the interval instead of zeroing keeps the remainder: with an
                    // interval of 0.5 and loopTime at 0.52, 0.02 carries over. At most one award
                    // is made per frame, even after a long frame.
                    if (loopTime > scoreInteval)
                    {
                        // Each award scales with the current speed: a multiplier of 2 at speed 10
                        // adds 20.
                        loopScore += scoreMultiplier*playerBody.velocity.magnitude;
                        loopTime-=scoreInteval;
                        if (OnScoreUpdated != null)
                        {
                            OnScoreUpdated(Mathf.RoundToInt(loopScore));    
                        }
                    }
                }
                else
                {
                    if (loopScore > 0)
                    {
                        // The rounded value is banked, so 20.6 pays 21 and 20.4 pays 20.
                        scoreController.IncreaseScore(Mathf.RoundToInt(loopScore));
                        if (OnSimpleScored != null)
                        {
                            OnSimpleScored(Mathf.RoundToInt(loopScore));
                        }
                        loopTime = 0;
                        loopScore = 0;
                        if (OnScoreUpdated != null)
                        {
                            // Reports the cleared total of 0 so listeners can reset their running
                            // display.
                            OnScoreUpdated(Mathf.RoundToInt(loopScore));    
                        }
                    }
                }
            }
        }
    }
}
