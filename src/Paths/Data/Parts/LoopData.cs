using System;
using H.Games.BBQCoaster.Scripts.Configs.Gameplay.Paths.Data.Obstacles;
using H.Games.BBQCoaster.Scripts.Gameplay.Currencies;
using UnityEngine;

namespace H.Games.BBQCoaster.Scripts.Paths.Data.Parts
{
    /// <summary>
    /// Describes the Loop part.
    /// </summary>
    [Serializable]
    public class LoopData
    {
        /// <summary>
        /// Length of the first platform.
        /// </summary>
        public float StartLength;

        /// <summary>
        /// Length of the second platform.
        /// </summary>
        public float EndLength;

        /// <summary>
        /// The length of the small platform to merge circular stroke.
        /// Configured in <see cref="LoopPart"/>.
        /// </summary>
        public float JoinLength;

        /// <summary>
        /// Radius of the circular stroke of the loop.
        /// </summary>
        public float Radius;

        /// <summary>
        /// Configured grip of the tram.
        /// </summary>
        public float Stiffness;

        /// <summary>
        /// The visual effect upon entering the second half of the loop.
        /// </summary>
        public Material ReversedMaterial;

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
