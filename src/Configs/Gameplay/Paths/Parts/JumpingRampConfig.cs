/*
 * Part config for a jump with a distance and a left and a right corner ramp. On each GetRandom
 * call the distance and both ramps are rolled independently, a currency preset is picked and the
 * obstacle spawn list is shared. Group spacing and spawn probability come from PartConfig.
 */
using H.Games.BBQCoaster.Scripts.Configs.Gameplay.Paths.Currency.Currency;
using H.Games.BBQCoaster.Scripts.Configs.Gameplay.Paths.Groups;
using H.Games.BBQCoaster.Scripts.Configs.Gameplay.Paths.Data.Obstacles;
using H.Games.BBQCoaster.Scripts.Maths;
using H.Games.BBQCoaster.Scripts.Configs.Gameplay.Paths.Probability;
using H.Games.BBQCoaster.Scripts.Configs.Gameplay.Paths.Segments;
using H.Games.BBQCoaster.Scripts.Paths.Data.Parts;
using UnityEngine;

namespace H.Games.BBQCoaster.Scripts.Configs.Gameplay.Paths.Parts
{
    [CreateAssetMenu(menuName = "Dorrania/Config/Gameplay/Paths/Parts/JumpingRampConfig")]
    public class JumpingRampConfig : PartConfig
    {
        #region Fields
        [Header("Part Settings")]
        [SerializeField] private FloatRange distance;
        [SerializeField] private CornerConfig leftRamp;
        [SerializeField] private CornerConfig rightRamp;
        [Header("Soft Currency Settings")]
        [SerializeField] private SoftCurrencyConfig softCurrency;
        [Header("Obstacle Settings")]
        [SerializeField] private ObstacleSpawnData[] obstacleSpawnDatas;
        #endregion

        #region Methods
        public JumpingRampData GetRandom()
        {
            return new JumpingRampData
            {
                Distance = distance.GetRandom(),
                LeftRamp = leftRamp.GetRandom(),
                RightRamp = rightRamp.GetRandom(),
                CurrencyData = softCurrency.GetRandom(),
                ObstacleSpawnDatas = obstacleSpawnDatas
            };
        }

        /// <summary>
        /// Returns the asset's own array, the same instance stored in every JumpingRampData this
        /// config produces.
        /// </summary>
        public ObstacleSpawnData[] GetObstaclesSpawnDatas()
        {
            return obstacleSpawnDatas;
        }
        #endregion
    }
}
