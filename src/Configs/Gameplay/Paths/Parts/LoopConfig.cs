/*
 * Part config for a loop. On each GetRandom call the start, end and join lengths, the radius and
 * the stiffness are rolled independently, the fixed reversed material is attached, a currency
 * preset is picked and the obstacle spawn list is shared. Group spacing and spawn probability come
 * from PartConfig.
 */
using H.Games.BBQCoaster.Scripts.Configs.Gameplay.Paths.Currency.Currency;
using H.Games.BBQCoaster.Scripts.Configs.Gameplay.Paths.Groups;
using H.Games.BBQCoaster.Scripts.Configs.Gameplay.Paths.Data.Obstacles;
using H.Games.BBQCoaster.Scripts.Maths;
using H.Games.BBQCoaster.Scripts.Configs.Gameplay.Paths.Probability;
using H.Games.BBQCoaster.Scripts.Paths.Data.Parts;
using UnityEngine;

namespace H.Games.BBQCoaster.Scripts.Configs.Gameplay.Paths.Parts
{
    [CreateAssetMenu(menuName = "Dorrania/Config/Gameplay/Paths/Parts/LoopConfig")]
    public class LoopConfig : PartConfig
    {
        #region Fields
        [Header("Part Settings")]
        [SerializeField] private FloatRange startLength;
        [SerializeField] private FloatRange endLength;
        [SerializeField] private FloatRange joinLength;
        [SerializeField] private FloatRange radius;
        [SerializeField] private FloatRange stiffness;
        [Header("Materials")]
        [SerializeField] private Material reversedMaterial;
        [Header("Soft Currency Settings")]
        [SerializeField] private SoftCurrencyConfig softCurrency;
        [Header("Obstacle Settings")]
        [SerializeField] private ObstacleSpawnData[] obstacleSpawnDatas;
        #endregion
        
        #region Methods
        public LoopData GetRandom()
        {
            // Each range is sampled separately, so the values are not linked: a large radius can
            // come with a short join length.
            return new LoopData
            {
                StartLength = startLength.GetRandom(),
                EndLength = endLength.GetRandom(),
                JoinLength = joinLength.GetRandom(),
                Radius = radius.GetRandom(),
                Stiffness = stiffness.GetRandom(),
                ReversedMaterial = reversedMaterial,
                CurrencyData = softCurrency.GetRandom(),
                ObstacleSpawnDatas = obstacleSpawnDatas
            };
        }

        /// <summary>
        /// Returns the asset's own array, the same instance stored in each LoopData.
        /// </summary>
        public ObstacleSpawnData[] GetObstaclesSpawnDatas()
        {
            return obstacleSpawnDatas;
        }
        #endregion
    }
}
