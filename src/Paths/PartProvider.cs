/*
 * Picks and builds the next piece of track (a hill, loop or jumping ramp) by a score-weighted
 * random draw, or cycles through a fixed list when test mode is on. CreateRandomPart first sums
 * the weights of every config entry whose CanSpawn passes. It then draws against that sum and
 * walks the same entries in the same order, so both passes must see the same spawnIndex. The
 * chosen builder asks PartFactory for the geometry, then hands the new part to the currency and
 * obstacle providers. Flat joins and the starting ramp are built directly from their own
 * serialized data.
 */
namespace H.Games.BBQCoaster.Scripts.Paths
{
    using System.Collections.Generic;
    using Configs.Gameplay.Paths.Parts;
    using Gameplay;
    using Gameplay.Currencies;
    using Obstacle;
    using Config.Segments;
    using Config.Testing;
    using Data.Parts;
    using UnityEngine;

    public class PartProvider : MonoBehaviour
    {
        [Header("Settings")]
        [SerializeField]
        private RampData startRampData;

        [SerializeField]
        private SegmentConfig joinConfig;

        [Header("Parts")]
        [SerializeField]
        private PartsConfig partsConfig;

        [Header("Dependencies")]
        [SerializeField]
        private PartFactory partFactory;

        [SerializeField]
        private SoftCurrencyProvider softCurrencyProvider;

        [SerializeField]
        private ScoreController scoreController;

        [SerializeField]
        private ObstacleProvider obstacleProvider;

        [Header("Testing")]
        [SerializeField]
        private TestPartsConfig testPartsConfig;

        /// <summary>
        /// Count of parts requested so far, minus one; CreateRandomPart raises it before any use,
        /// so the first part is drawn with index 0.
        /// </summary>
        private int spawnIndex = -1;

        public Part CreateRandomPart(Vector3 start)
        {
            spawnIndex++;
            // Test mode replays the stored list in order and wraps. With three entries, calls 0,
            // 1, 2 and 3 use entries 0, 1, 2 and 0. This path never calls UpdateSpawnIndicies.
            if (testPartsConfig.testMode && testPartsConfig.parts.Length > 0)
            {
                var storedPartData = testPartsConfig.parts[spawnIndex % testPartsConfig.parts.Length];
                return CreateStoredPart(start, storedPartData);
            }

            var score = scoreController.GetCurrentScore();

            // Example of the weighted draw: with hill weight 2, loop 1 and ramp 1, the total is 4.
            // A Random.value of 0.3 gives roll 1.2, below the first running sum 2, so the hill is
            // chosen. A value of 0.6 gives 2.4, past 2 but below 3, so the loop is chosen.
            var probabilities = CalculateTotalProbability(score);
            var roll = Random.value * probabilities;
            float accumulatedProbability = 0;

            foreach (var item in partsConfig.hills)
            {
                if (item.CanSpawn(spawnIndex))
                {
                    accumulatedProbability += item.GetProbability(score);
                    if (roll < accumulatedProbability)
                    {
                        // Spawn bookkeeping is updated before the part is built, passing the
                        // current spawnIndex and the chosen entry's group.
                        UpdateSpawnIndicies(item.Group);
                        return CreateRandomHillPart(start, item);
                    }
                }
            }

            foreach (var item in partsConfig.loops)
            {
                if (item.CanSpawn(spawnIndex))
                {
                    accumulatedProbability += item.GetProbability(score);
                    if (roll < accumulatedProbability)
                    {
                        UpdateSpawnIndicies(item.Group);
                        return CreateRandomLoopPart(start, item);
                    }
                }
            }

            foreach (var item in partsConfig.jumpingRamps)
            {
                if (item.CanSpawn(spawnIndex))
                {
                    accumulatedProbability += item.GetProbability(score);
                    if (roll < accumulatedProbability)
                    {
                        UpdateSpawnIndicies(item.Group);
                        return CreateRandomJumpingRampPart(start, item);
                    }
                }
            }

            // Reached when no entry is spawnable, when the total is zero, or when the roll equals
            // the total because Random.value returned 1; a flat join is built instead.
            return CreateHorizontalJoin(start);
        }

        /// <summary>
        /// Each of the three builders takes one random variant from its config and builds it. It
        /// then offers that variant's currency data for the new part and tries each listed obstacle
        /// on it; a null obstacle list means no obstacles.
        /// </summary>
        private Part CreateRandomJumpingRampPart(Vector3 start, JumpingRampConfig item)
        {
            var jumpingRampData = item.GetRandom();
            var part = partFactory.CreateJumpingRamp(start, jumpingRampData);

            // Currencies are placed only after the part exists, since the provider is given the
            // part itself.
            softCurrencyProvider.TrySpawnCurrencies(jumpingRampData.CurrencyData, part);

            if (jumpingRampData.ObstacleSpawnDatas != null)
            {
                foreach (var obstacleData in jumpingRampData.ObstacleSpawnDatas)
                {
                    obstacleProvider.TrySpawnObstacle(obstacleData, part);
                }
            }

            return part;
        }

        private Part CreateRandomLoopPart(Vector3 start, LoopConfig item)
        {
            var loopData = item.GetRandom();
            var part = partFactory.CreateLoop(start, loopData);

            softCurrencyProvider.TrySpawnCurrencies(loopData.CurrencyData, part);

            if(loopData.ObstacleSpawnDatas != null)
            {
                foreach (var obstacleData in loopData.ObstacleSpawnDatas)
                {
                    obstacleProvider.TrySpawnObstacle(obstacleData, part);
                }
            }

            return part;
        }

        private Part CreateRandomHillPart(Vector3 start, HillConfig item)
        {
            var hillData = item.GetRandom();
            var part = partFactory.CreateHill(start, hillData);

            softCurrencyProvider.TrySpawnCurrencies(hillData.CurrencyData, part);

            if(hillData.ObstacleSpawnDatas != null)
            {
                foreach (var obstacleData in hillData.ObstacleSpawnDatas)
                {
                    obstacleProvider.TrySpawnObstacle(obstacleData, part);
                }
            }

            return part;
        }

        /// <summary>
        /// Index must be a valid position in the matching PartsConfig array, or the array access
        /// throws.
        /// </summary>
        private Part CreateStoredPart(Vector3 start, StoredPartData storedPartData)
        {
            switch (storedPartData.PartType)
            {
                case StoredPartData.PartTypeEnum.Hill:
                    return CreateRandomHillPart(start, partsConfig.hills[storedPartData.Index]);
                case StoredPartData.PartTypeEnum.Loop:
                    return CreateRandomLoopPart(start, partsConfig.loops[storedPartData.Index]);
                case StoredPartData.PartTypeEnum.JumpingRamp:
                    return CreateRandomJumpingRampPart(start, partsConfig.jumpingRamps[storedPartData.Index]);
                default:
                    Debug.LogWarning("Invalid stored part type.");
                    return CreateHorizontalJoin(start);
            }
        }

        /// <summary>
        /// Sums the weights at score x over the entries whose CanSpawn passes for the current
        /// spawnIndex. It walks the same lists in the same order as CreateRandomPart, so the roll
        /// and the running sum stay in step.
        /// </summary>
        private float CalculateTotalProbability(float x)
        {
            var result = 0f;

            foreach (var item in partsConfig.hills)
            {
                if (item.CanSpawn(spawnIndex))
                {
                    result += item.GetProbability(x);
                }
            }
            
            foreach (var item in partsConfig.loops)
            {
                if (item.CanSpawn(spawnIndex))
                {
                    result += item.GetProbability(x);
                }
            }
            
            foreach (var item in partsConfig.jumpingRamps)
            {
                if (item.CanSpawn(spawnIndex))
                {
                    result += item.GetProbability(x);
                }
            }

            return result;
        }

        /// <summary>
        /// Every hill, loop and jumping ramp entry, spawnable or not, receives the index and group
        /// of the part just chosen.
        /// </summary>
        private void UpdateSpawnIndicies(int group)
        {
            foreach (var item in partsConfig.hills)
            {
                item.UpdateSpawnIndex(spawnIndex, group);
            }

            foreach (var item in partsConfig.loops)
            {
                item.UpdateSpawnIndex(spawnIndex, group);
            }

            foreach (var item in partsConfig.jumpingRamps)
            {
                item.UpdateSpawnIndex(spawnIndex, group);
            }
        }
        
        /// <summary>
        /// Flat connector built from a random entry of joinConfig; also the fallback for
        /// CreateRandomPart and for unknown stored part types.
        /// </summary>
        public Part CreateHorizontalJoin(Vector3 start)
        {
            return partFactory.CreateHorizontalLine(start, joinConfig.GetRandom());
        }
        
        public Part CreateStartingRamp(Vector3 start)
        {
            return partFactory.CreateStartingRamp(start, startRampData);
        }

        /// <summary>
        /// Passes straight through to the obstacle provider; PathController calls it on each
        /// clean-up step.
        /// </summary>
        public void TryRemoveOldObstacle()
        {
            obstacleProvider.TryRemoveOldObstacle();
        }

        public List<Obstacle.Obstacle> GetObstaclesList() => obstacleProvider.GetObstaclesList();
    }
}
