/*
 * Holds prebuilt burning-obstacle objects under this transform and hands out inactive ones; an
 * object's active state is the only record of whether it is in use. FetchBurningObstacle returns
 * the first inactive object, adding one when canGrow allows, and ReturnBurningObstacle just
 * deactivates it.
 */
using System.Collections.Generic;
using UnityEngine;

namespace H.Games.BBQCoaster.Scripts.Paths.Config.Obstacles
{
    public class BurningObstaclesPool : MonoBehaviour
    {
        [SerializeField]
        private GameObject burningObstacleTemplate;

        [SerializeField]
        private int poolSize;

        [SerializeField]
        private bool canGrow;

        private List<GameObject> burningObstacles;

        private void Awake()
        {
            burningObstacles = new List<GameObject>(poolSize);

            for (int i = 0; i < poolSize; i++)
            {
                AddBurningObstacleToPool();
            }
        }

        private void AddBurningObstacleToPool()
        {
            var burningObstacle = Instantiate(burningObstacleTemplate, transform);
            // Starting inactive makes new instances count as free for the fetch loop.
            burningObstacle.SetActive(false);
            burningObstacles.Add(burningObstacle);
        }

        public GameObject FetchBurningObstacle()
        {
            foreach (var burningObstacle in burningObstacles)
            {
                // Fetching does not activate the object, so the caller has to activate it before
                // the next fetch, or that same object is returned again.
                if (!burningObstacle.activeInHierarchy)
                {
                    return burningObstacle;
                }
            }

            if (canGrow)
            {
                Debug.LogWarning("Not enough burning obstacles in the pool! Increasing pool size...");

                AddBurningObstacleToPool();

                // AddBurningObstacleToPool appends, so the last entry is the one just created.
                return burningObstacles[burningObstacles.Count - 1];
            }
            else
            {
                Debug.LogError("Not enough burning obstacles in the pool!");

                // Callers receive null here; Obstacle.ReplaceWithBurningOne then only hides the
                // segments.
                return null;
            }
        }

        public static void ReturnBurningObstacle(GameObject burningObstacle)
        {
            burningObstacle.SetActive(false);
        }
    }
}
