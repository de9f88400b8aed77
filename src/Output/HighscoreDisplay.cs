/*
 * Sets the Animator's Show trigger when the score controller reports a new high score, optionally
 * after a delay. Awake caches the Animator and the wait object, so the delay length is fixed from
 * then on.
 */
using System.Collections;
using H.Games.BBQCoaster.Scripts.Gameplay;
using UnityEngine;

namespace H.Games.BBQCoaster.Scripts.Output
{
    [RequireComponent(typeof(Animator))]
    public class HighscoreDisplay : MonoBehaviour
    {
        #region Private Variables

        [Header("Settings")]
        [SerializeField]
        private float delay;

        [Header("Dependencies")]
        [SerializeField]
        private ScoreController scoreController;

        private Animator animator;

        private WaitForSeconds showDelayEnumerator;

        #endregion
        
        #region Callbacks

        private void Awake()
        {
            animator = GetComponent<Animator>();
            showDelayEnumerator = new WaitForSeconds(delay);
        }

        private void Start()
        {
        }

        private void OnEnable()
        {
            scoreController.OnHighScoreReached += ProcessHighScoreReached;
        }

        private void OnDisable()
        {
            if (scoreController != null)
            {
                scoreController.OnHighScoreReached -= ProcessHighScoreReached;
            }
        }

        #endregion
        
        #region Processing

        private void ProcessHighScoreReached()
        {
            // Each report starts its own coroutine, so two reports within one delay fire the
            // trigger twice.
            StartCoroutine(ShowDelayed());
        }

        private IEnumerator ShowDelayed()
        {
            // A delay at or below Mathf.Epsilon skips the wait, and the trigger is set without
            // yielding.
            if (delay > Mathf.Epsilon)
            {
                yield return showDelayEnumerator;
            }

            animator.SetTrigger("Show");
        }
        #endregion
    }
}
