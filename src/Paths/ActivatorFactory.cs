/*
 * Pools Activator objects built from a template. Awake fills the pool with poolSize instances
 * under this transform. Create(parent) takes the oldest pooled item, enables it and reparents it,
 * or instantiates a fresh one when the pool is empty. Return disables items and appends them, so
 * reuse is first in, first out.
 */
using System.Collections.Generic;
using UnityEngine;

namespace H.Games.BBQCoaster.Scripts.Paths
{
    public class ActivatorFactory : MonoBehaviour
    {
        [SerializeField]
        private int poolSize;

        [SerializeField]
        private GameObject activatorTemplate;

        private List<Activator> pool;

        private void Awake()
        {
            pool = new List<Activator>(poolSize);

            for (int i = 0; i < poolSize; i++)
            {
                pool.Add(Create());
            }
        }

        private Activator Create()
        {
            var go = Instantiate(activatorTemplate, transform);

            return go.GetComponent<Activator>();
        }

        public Activator Create(Transform parent)
        {
            if (pool.Count > 0)
            {
                var item = pool[0];

                // Re-enabling matters because a disabled Activator ignores trigger contacts.
                item.enabled = true;

                item.transform.parent = parent;

                pool.RemoveAt(0);

                return item;
            }
            else
            {
                var item = Create();

                item.transform.parent = parent;

                return item;
            }
        }

        public void Return(Activator[] items)
        {
            foreach (var item in items)
            {
                // Items keep their current parent; only Create changes it.
                item.enabled = false;

                pool.Add(item);
            }
        }
    }
}
