/*
 * A pickup that reports its serialized amount once, when the lead trolley's trigger collider
 * enters it. It then switches itself off until Show is called again.
 */
using H.Games.BBQCoaster.Scripts.Utilities;
using UnityEngine;
using UnityEngine.Events;

namespace H.Games.BBQCoaster.Scripts.Gameplay.Currencies
{
    [RequireComponent(typeof(Animator))]
    public class SoftCurrencyController : MonoBehaviour
    {
        [SerializeField] private int amount;

        public UnityAction<int> OnCollected;
        private Animator animator;

        private void Awake()
        {
            animator = GetComponent<Animator>();
        }

        private void Start()
        {
        }

        void OnTriggerEnter2D(Collider2D other)
        {
            // Unity still calls trigger callbacks on disabled scripts, so the enabled check keeps
            // a hidden pickup from paying out twice.
            if (enabled && other.CompareTag(TagsManager.LeadTrolley) && other.isTrigger)
            {
                OnCollected?.Invoke(amount);
                Hide();
            }
        }

        public void Hide()
        {
            animator.SetBool("shown", false);
            // Turning the component off is the flag that the trigger check reads.
            enabled = false;
        }

        public void Show()
        {
            animator.SetBool("shown", true);
            enabled = true;
        }
    }
}
