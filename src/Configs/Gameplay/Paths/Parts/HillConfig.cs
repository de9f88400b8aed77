/*
 * Part config for a hill built from a fixed sequence of slopes. GetRandom rolls each SlopeConfig
 * into a SlopeData array of the same length, picks a currency preset and passes the obstacle spawn
 * list through. Spawn limits and probability come from PartConfig.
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
    [CreateAssetMenu(menuName = "Dorrania/Config/Gameplay/Paths/Parts/HillConfig")]
    public class HillConfig : PartConfig
    {
        #region Fields
        [Header("Part Settings")]
        [SerializeField] private SlopeConfig[] slopes;
        [Header("Soft Currency Settings")]
        [SerializeField] private SoftCurrencyConfig softCurrency;
        [Header("Obstacle Settings")]
        [SerializeField] private ObstacleSpawnData[] obstacleSpawnDatas;
        #endregion

        #region Methods
        public HillData GetRandom()
        {
            // Index i of the result always comes from slopes[i], so the configured order is kept;
            // an empty slopes array gives an empty array.
            SlopeData[] slopeDatas = new SlopeData[slopes.Length];

            for (int i = 0; i < slopes.Length; i++)
            {
                slopeDatas[i] = slopes[i].GetRandom();
            }

            return new HillData
            {
                Slopes = slopeDatas,
                CurrencyData = softCurrency.GetRandom(),
                ObstacleSpawnDatas = obstacleSpawnDatas
            };
        }

        public ObstacleSpawnData[] GetObstaclesSpawnDatas()
        {
            return obstacleSpawnDatas;
        }
        #endregion
    }
}
