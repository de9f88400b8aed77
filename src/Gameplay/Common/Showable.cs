/*
 * Activates the object and fires the Animator's "Show" trigger on demand. A separate call
 * deactivates it again, and the Animator is cached once in Awake.
 */
using UnityEngine;

namespace H.Games.BBQCoaster.Scripts.Gameplay.Common
{
    [RequireComponent(typeof(Animator))]
    public class Showable : MonoBehaviour
    {
        private Animator animator;

        void Awake()
        {
            animator = GetComponent<Animator>();
        }

        public void Show()
        {
            // The object is activated before the trigger is set so its Animator is running when
            // the trigger is received.
            gameObject.SetActive(true);
            animator.SetTrigger("Show");
        }

        public void HideGameObject()
        {
            gameObject.SetActive(false);
        }
    }
}
