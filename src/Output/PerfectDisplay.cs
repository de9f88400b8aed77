/*
 * Base for pop-ups that set the Animator's Show trigger after an optional delay. Subclasses must
 * assign animator and showDelayEnumerator before ShowDelayed runs.
 */
using System.Collections;
using UnityEngine;

namespace H.Games.BBQCoaster.Scripts.Output
{
    [RequireComponent(typeof(Animator))]
    public class PerfectDisplay : MonoBehaviour
    {
        #region Protected Variables

        [Header("Settings")]
        [SerializeField]
        protected float delay;

        protected Animator animator;

        protected WaitForSeconds showDelayEnumerator;

        #endregion
        
        #region Protected methods

        protected IEnumerator ShowDelayed()
        {
            // Delays at or below Mathf.Epsilon skip the wait.
            if (delay > Mathf.Epsilon)
            {
                yield return showDelayEnumerator;
            }

            animator.SetTrigger("Show");
        }
        #endregion
    }
}
