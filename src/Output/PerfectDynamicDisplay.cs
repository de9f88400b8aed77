/*
 * Puts the string sent by the obstacle center scorer into its Text, then plays the inherited
 * delayed Show animation. Awake fills in the base class's animator and wait object, which
 * ShowDelayed needs.
 */
using H.Games.BBQCoaster.Scripts.Gameplay;
using UnityEngine;
using UnityEngine.UI;

namespace H.Games.BBQCoaster.Scripts.Output
{
    public class PerfectDynamicDisplay : PerfectDisplay
    {
        #region Private Variables

        [Header("Dependencies")]
        [SerializeField]
        private ObstacleCenterScoreController obstacleCenterScoreController;

        private Text text;

        #endregion
        
        #region Callbacks

        private void Awake()
        {
            animator = GetComponent<Animator>();
            text = GetComponent<Text>();
            // Built from delay as it stands in Awake. Later changes to delay do not alter the wait
            // length, but they still decide whether the wait is skipped.
            showDelayEnumerator = new WaitForSeconds(delay);
        }

        private void OnEnable()
        {
            obstacleCenterScoreController.OnTextDisplayed += ProcessDisplayingText;
        }

        private void OnDisable()
        {
            obstacleCenterScoreController.OnTextDisplayed -= ProcessDisplayingText;
        }

        #endregion
        
        #region Private methods

        private void ProcessDisplayingText(string newText)
        {
            text.text = newText;
            StartCoroutine(ShowDelayed());
        }

        #endregion
    }
}
