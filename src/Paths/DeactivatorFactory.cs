/*
 * Pools Deactivator objects built from a template. Awake fills the pool with poolSize instances
 * under this transform. Create(parent) takes the oldest pooled item, enables it and reparents it,
 * or instantiates a fresh one when the pool is empty. Return disables items and appends them, so
 * reuse is first in, first out.
 */
using System.Collections.Generic;
using UnityEngine;

namespace H.Games.BBQCoaster.Scripts.Paths
{
    public class DeactivatorFactory : MonoBehaviour
    {
        [SerializeField]
        private int poolSize;

        [SerializeField]
        private GameObject deactivatorTemplate;

        private List<Deactivator> pool;

        private void Awake()
        {
            pool = new List<Deactivator>(poolSize);

            for (int i = 0; i < poolSize; i++)
            {
                pool.Add(Create());
            }
        }

        private Deactivator Create()
        {
            var go = Instantiate(deactivatorTemplate, transform);

            return go.GetComponent<Deactivator>();
        }

        public Deactivator Create(Transform parent)
        {
            if (pool.Count > 0)
            {
                var item = pool[0];

                // Re-enabling matters because a disabled Deactivator ignores trigger contacts.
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

        public void Return(Deactivator[] items)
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
