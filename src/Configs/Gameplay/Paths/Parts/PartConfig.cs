/*
 * Base for path part configs that tracks runs of spawns per group. Callers ask CanSpawn before
 * placing a part at an index and report each placement through UpdateSpawnIndex. UpdateSpawnIndex
 * records where the current run of this part's group began and where it last continued, and
 * GetProbability evaluates a probability range at a position. The indexes live on the asset, so
 * they persist for as long as it stays loaded.
 */
using H.Games.BBQCoaster.Scripts.Configs.Common;
using H.Games.BBQCoaster.Scripts.Configs.Gameplay.Paths.Probability;
using H.Games.BBQCoaster.Scripts.Configs.Gameplay.Paths.Groups;
using UnityEngine;

namespace H.Games.BBQCoaster.Scripts.Configs.Gameplay.Paths.Parts
{
    public class PartConfig : BaseConfig
    {
        #region Fields
        [Header("Spawn Settings")]
        [SerializeField] private GroupConfig groupConfig;
        [SerializeField] private ProbabilityConfig probability;

        /// <summary>
        /// -1 means no spawn of this group has been recorded yet.
        /// </summary>
        private int firstSpawnIndex = -1;
        private int lastSpawnIndex = -1;
        #endregion

        #region Properties
        public int Group
        {
            get { return groupConfig.group; }
        }
        #endregion

        #region Methods
        public float GetProbability(float x)
        {
            return probability.Probability.GetValue(x);
        }

        public bool CanSpawn(int index)
        {
            // Example with Interval 3 and MaxCount 2, after spawns at 5 and 6: index 7 is refused
            // (gap 1 is not over 3, run length 2 is not under 2), while index 10 is allowed
            // because 10-6=4 exceeds 3. Zero or negative settings, or no recorded spawn, always
            // allow.
            return groupConfig.Interval <= 0 || groupConfig.MaxCount <= 0 || lastSpawnIndex < 0
                   || index - lastSpawnIndex > groupConfig.Interval
                   || index - firstSpawnIndex < groupConfig.MaxCount;
        }

        public void UpdateSpawnIndex(int index, int spawnedGroup)
        {
            if (Group == spawnedGroup)
            {
                // A gap larger than Interval starts a new run, so MaxCount counts only from the
                // first index of the latest run.
                if (firstSpawnIndex < 0 || index - lastSpawnIndex > groupConfig.Interval)
                    firstSpawnIndex = index;

                lastSpawnIndex = index;
            }
        }
        #endregion
    }
}
