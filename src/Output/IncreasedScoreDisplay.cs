/*
 * Shows the points just earned as "+N" and sets the Animator's Show trigger. Simple scores from
 * the flight and looped scorers use the text's original color. Perfect flight scores use
 * perfectColor and show the score times its multiplier.
 */
using H.Games.BBQCoaster.Scripts.Gameplay;
using UnityEngine;
using UnityEngine.UI;

namespace H.Games.BBQCoaster.Scripts.Output
{
    [RequireComponent(typeof(Text))]
    [RequireComponent(typeof(Animator))]
    public class IncreasedScoreDisplay : MonoBehaviour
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
        /// Captured from the Text in Start, so simple scores can restore the scene color after a
        /// perfect score changed it.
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
            flightScoreController.OnSimpleScored += ProcessSimpleScored;
            flightScoreController.OnPerfectScored += ProcessPerfectScored;
            loopedScoreController.OnSimpleScored += ProcessSimpleScored;
        }

        private void OnDisable()
        {
            if (flightScoreController != null)
            {
                flightScoreController.OnSimpleScored -= ProcessSimpleScored;
                flightScoreController.OnPerfectScored -= ProcessPerfectScored;
            }

            if (loopedScoreController != null)
            {
                loopedScoreController.OnSimpleScored -= ProcessSimpleScored;
            }
        }

        #endregion
        
        #region Processing

        private void ProcessSimpleScored(int score)
        {
            text.text = "+" + score;
            // Reset on every simple score, because an earlier perfect score may have left
            // perfectColor on the text.
            text.color = simpleColor;
            animator.SetTrigger("Show");
        }

        private void ProcessPerfectScored(int score, int multiplier)
        {
            // Multiplication binds tighter than concatenation, so score 15 with multiplier 3 shows
            // +45.
            text.text = "+" + score * multiplier;
            text.color = perfectColor;
            animator.SetTrigger("Show");
        }

        #endregion
    }
}
