using System.Collections.Generic;
using UnityEngine;

namespace CalsaLio.Development.Implementation.ConfigTabs
{
    /// <summary>
    /// Hands out active copies of a template under a container, reusing those returned.
    /// </summary>
    public class InstancePool<T> : MonoBehaviour where T : Component
    {
        [SerializeField]
        private T template;
        [SerializeField]
        private Transform container;

        private readonly List<T> used = new List<T>();
        private readonly List<T> free = new List<T>();

        public T GetInstance()
        {
            T instance;
            if(free.Count > 0)
            {
                instance = free[free.Count - 1];
                free.RemoveAt(free.Count - 1);
            }
            else
            {
                instance = Instantiate(template, container);
            }
            instance.gameObject.SetActive(true);
            used.Add(instance);
            return instance;
        }

        public void ReturnAllInstances()
        {
            foreach(T instance in used)
            {
                instance.gameObject.SetActive(false);
            }
            free.AddRange(used);
            used.Clear();
        }
    }
}
