using System;
using H.Games.BBQCoaster.Scripts.Configs.Gameplay.Paths.Data.Obstacles;
using H.Games.BBQCoaster.Scripts.Gameplay.Currencies;

namespace H.Games.BBQCoaster.Scripts.Paths.Data.Parts
{
    /// <summary>
    /// Describes the Hill part.
    /// </summary>
    [Serializable]
    public class HillData
    {
        /// <summary>
        /// Parameters of the part.
        /// </summary>
        public SlopeData[] Slopes;

        /// <summary>
        /// BubbleWrap bonuses in the part.
        /// </summary>
        public SoftCurrencyData CurrencyData;

        /// <summary>
        /// Obstacle spawn datas, they are used to spawn obstacles on part parts.
        /// </summary>
        public ObstacleSpawnData[] ObstacleSpawnDatas;
    }
}
