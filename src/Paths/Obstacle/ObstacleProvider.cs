/*
 * Spawns obstacles on track parts by chance and recycles them once the player has passed.
 * TrySpawnObstacle draws a random number against a probability evaluated at the part's center x,
 * builds the obstacle through ObstacleFactory at that center plus a shift, and appends it to a
 * list kept in spawn order. TryRemoveOldObstacle checks only the oldest entry and hands its
 * segments back to the SegmentPool.
 */
using System.Collections.Generic;
using H.Games.BBQCoaster.Scripts.Configs.Gameplay.Paths.Data.Obstacles;
using UnityEngine;

namespace H.Games.BBQCoaster.Scripts.Paths.Obstacle
{
    public class ObstacleProvider : MonoBehaviour
    {
        [Header("Dependencies")]
        [SerializeField]
        private Transform playerTransform;
        
        [SerializeField]
        private ObstacleFactory obstacleFactory;

        [SerializeField]
        private SegmentPool segmentPool;

        [SerializeField]
        private float visibleOffset;

        private List<Obstacle> obstacles;

        private void Awake()
        {
            obstacles = new List<Obstacle>();
        }
        
        public void TrySpawnObstacle(ObstacleSpawnData data, Part part)
        {
            var partCenter = part.GetPartCenter();
            
            var randomDraw = Random.value;
            
            // The draw uses a strict comparison, so a probability of 0 never spawns.
            if (randomDraw < data.SpawnProbability.GetValue(partCenter.x))
            {
                SpawnObstacle(data.obstacleConfig, partCenter + data.PositionShift);
            }
        }

        private void SpawnObstacle(Configs.Gameplay.Paths.Obstacles.ObstacleConfig obstacleConfig, Vector3 position)
        {
            var data = obstacleConfig.GetRandom();

            var obstacle = obstacleFactory.CreateObstacle(position, data);

            obstacles.Add(obstacle);
        }
        
        /// <summary>
        /// Removes at most one obstacle per call. This relies on the list being ordered by
        /// position, so an unpassed head blocks removal of later entries.
        /// </summary>
        public void TryRemoveOldObstacle()
        {
            if (obstacles.Count > 0)
            {
                var obstacle = obstacles[0];

                if (CanRemoveObstacle(obstacle))
                {
                    segmentPool.ReturnObstacleSegments(obstacle.Segments);
                    obstacles.RemoveAt(0);
                }
            }
        }

        private bool CanRemoveObstacle(Obstacle obstacle)
        {
            // With the player at x 50, an obstacle ending at x 30 and visibleOffset 15, the gap of
            // 20 exceeds 15, so the obstacle is removed.
            return playerTransform.position.x - obstacle.End.x > visibleOffset;
        }

        /// <summary>
        /// Returns the live list, so callers see later spawns and removals.
        /// </summary>
        public List<Obstacle> GetObstaclesList()
        {
            return obstacles;
        }
    }
}
