/*
 * Keeps a 2D collider off until an Activator fires: Init disables it, and Activate enables it and
 * moves its object 0.75 units along +Z.
 */
using UnityEngine;

namespace H.Games.BBQCoaster.Scripts.Paths
{
    [RequireComponent(typeof(Collider2D))]
    public class ActivableCollider : MonoBehaviour, IActivable
    {
        private Collider2D target;

        private void Awake()
        {
            target = GetComponent<Collider2D>();
        }

        public void Init()
        {
            target.enabled = false;
        }

        public void Activate()
        {
            // The guard stops repeated activations from pushing the object further along Z.
            if (!target.enabled)
            {
                target.enabled = true;
                target.transform.position += Vector3.forward * 0.75f;
            }
        }
    }
}
