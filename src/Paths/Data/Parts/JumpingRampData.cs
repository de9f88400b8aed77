using System;
using H.Games.BBQCoaster.Scripts.Configs.Gameplay.Paths.Data.Obstacles;
using H.Games.BBQCoaster.Scripts.Gameplay.Currencies;
using H.Games.BBQCoaster.Scripts.Paths.Data.Segments;

namespace H.Games.BBQCoaster.Scripts.Paths.Data.Parts
{
    /// <summary>
    /// The JumpRamp part.
    /// </summary>
    [Serializable]
    public class JumpingRampData
    {
        /// <summary>
        /// Distance between the ramps.
        /// </summary>
        public float Distance;

        /// <summary>
        /// Corner inside the left ramp with required parameters.
        /// </summary>
        public CornerData LeftRamp;

        /// <summary>
        /// Corner inside the right ramp with required parameters.
        /// </summary>
        public CornerData RightRamp;

        /// <summary>
        /// BubbleWrap bonuses in the part.
        /// </summary>
        public SoftCurrencyData CurrencyData;

        /// <summary>
        /// Obstacle spawn datas, they are used to spawn obstacles on part corners.
        /// </summary>
        public ObstacleSpawnData[] ObstacleSpawnDatas;
    }
}
