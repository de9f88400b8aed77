/*
 * Drives a running "+N" label while a flight or loop is being scored, using the Animator's hidden
 * and canceled flags and its Increase trigger. A positive update shows the value, in the original
 * color or in perfectColor for perfect flight updates. A zero or negative update hides the label.
 * A cancel sets the canceled flag until the next positive update clears it. Only the flight scorer
 * sends perfect updates.
 */
using H.Games.BBQCoaster.Scripts.Gameplay;
using UnityEngine;
using UnityEngine.UI;

namespace H.Games.BBQCoaster.Scripts.Output
{
    [RequireComponent(typeof(Text))]
    [RequireComponent(typeof(Animator))]
    public class IncreasingScoreDisplay : MonoBehaviour
    {
        #region Private Variables

        [Header("Settings")]
        [SerializeField]
        private Color perfectColor;
        
        [Header("Dependencies")]
        [SerializeField]
        private FlightScoreController flightScoreController;

        [SerializeField]
        private LoopedScoreController loopedScoreController;

        private Text text;

        private Animator animator;

        /// <summary>
        /// Scene color captured in Start, which normal positive updates restore after a perfect
        /// update.
        /// </summary>
        private Color simpleColor;

        #endregion

        #region Callbacks

        private void Awake()
        {
            text = GetComponent<Text>();
            animator = GetComponent<Animator>();
        }

        private void Start()
        {
            simpleColor = text.color;
        }

        private void OnEnable()
        {
            flightScoreController.OnScoreUpdated += ProcessScoreUpdated;
            flightScoreController.OnScoreCanceled += ProcessScoreCanceled;
            flightScoreController.OnPerfectScoreUpdated += ProcessPerfectScoreUpdated;
            loopedScoreController.OnScoreUpdated += ProcessScoreUpdated;
            loopedScoreController.OnScoreCanceled += ProcessScoreCanceled;
        }

        private void OnDisable()
        {
            if (flightScoreController != null)
            {
                flightScoreController.OnScoreUpdated -= ProcessScoreUpdated;
                flightScoreController.OnScoreCanceled -= ProcessScoreCanceled;
                flightScoreController.OnPerfectScoreUpdated -= ProcessPerfectScoreUpdated;
            }

            if (loopedScoreController != null)
            {
                loopedScoreController.OnScoreUpdated -= ProcessScoreUpdated;
                loopedScoreController.OnScoreCanceled -= ProcessScoreCanceled;
            }
        }

        #endregion
        
        #region Processing

        private void ProcessScoreUpdated(int score)
        {
            // At 0 or below there is nothing to show, so only hidden is set and the text keeps its
            // last value.
            if (score > 0)
            {
                text.text = "+" + score;
                text.color = simpleColor;
                animator.SetBool("hidden", false);
                // Cleared so that a cancel from an earlier run does not keep the label in its
                // canceled state once points accrue again.
                animator.SetBool("canceled", false);
                animator.SetTrigger("Increase");
            }
            else
            {
                animator.SetBool("hidden", true);
            }
        }

        private void ProcessPerfectScoreUpdated(int score)
        {
            if (score > 0)
            {
                text.text = "+" + score;
                text.color = perfectColor;
                animator.SetBool("hidden", false);
                animator.SetBool("canceled", false);
                animator.SetTrigger("Increase");
            }
            else
            {
                animator.SetBool("hidden", true);
            }
        }

        private void ProcessScoreCanceled()
        {
            // Only sets the flag; the text, color and hidden state stay as they are.
            animator.SetBool("canceled", true);
        }

        #endregion
    }
}
