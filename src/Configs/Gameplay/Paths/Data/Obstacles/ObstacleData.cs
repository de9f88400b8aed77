/*
 * Serializable containers for obstacles. ObstacleData carries one rolled obstacle's geometry,
 * sprites, scale and bonus score. ObstacleSpawnData ties an ObstacleConfig to a placement shift
 * and a spawn probability, and the part configs hold arrays of it.
 */
using H.Games.BBQCoaster.Scripts.Configs.Gameplay.Paths.Obstacles;
using H.Games.BBQCoaster.Scripts.Maths;
using UnityEngine;

namespace H.Games.BBQCoaster.Scripts.Configs.Gameplay.Paths.Data.Obstacles
{
    [System.Serializable]
    public class ObstacleData
    {
        public Vector3 ObstacleTop;
        public Vector3 ObstacleBottom;
        public Sprite LeftSprite;
        public Sprite RightSprite;
        public Vector3 SpriteShift;
        public Vector3 LeftSpriteScale;
        public Vector3 RightSpriteScale;
        public float SpriteHeight;
        public float ScalingFactor;
        public int ObstacleBonusScore;
    }

    [System.Serializable]
    public class ObstacleSpawnData
    {
        public ObstacleConfig obstacleConfig;
        public Vector3 PositionShift;
        public ExtendedFloatRange SpawnProbability;
    }
}
