/*
 * Trigger zone that calls Activate on the IActivable in Target when an object tagged as the lead
 * trolley enters its circle collider; Radius exposes that circle's size.
 */
using H.Games.BBQCoaster.Scripts.Utilities;
using UnityEngine;

namespace H.Games.BBQCoaster.Scripts.Paths
{
    [RequireComponent(typeof(CircleCollider2D))]
    public class Activator : MonoBehaviour
    {
        /// <summary>
        /// Set from outside; it has to be assigned before a lead trolley can enter, because
        /// Activate calls it directly.
        /// </summary>
        public IActivable Target;

        private CircleCollider2D circleCollider;

        public float Radius => circleCollider.radius;

        private void Awake()
        {
            circleCollider = GetComponent<CircleCollider2D>();
        }

        private void OnTriggerEnter2D(Collider2D other)
        {
            // Trigger messages reach disabled behaviours too, so a pooled item stays quiet.
            if (enabled && other.gameObject.CompareTag(TagsManager.LeadTrolley))
            {
                Activate();
            }
        }

        private void Activate()
        {
            Target.Activate();
        }
    }
}
