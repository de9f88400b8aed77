/*
 * Counterpart of ActivableCollider: Init enables the object's 2D collider, and Deactivate turns it
 * off when a Deactivator fires; repeated calls leave it off.
 */
using UnityEngine;

namespace H.Games.BBQCoaster.Scripts.Paths
{
    [RequireComponent(typeof(Collider2D))]
    public class DeactivableCollider : MonoBehaviour, IDeactivable
    {
        private Collider2D target;

        private void Awake()
        {
            target = GetComponent<Collider2D>();
        }

        public void Init()
        {
            target.enabled = true;
        }

        public void Deactivate()
        {
            if (target.enabled)
            {
                target.enabled = false;
            }
        }
    }
}
