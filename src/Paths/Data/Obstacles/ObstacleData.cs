using System;
using UnityEngine;

namespace H.Games.BBQCoaster.Scripts.Paths.Data.Obstacles
{
    /// <summary>
    /// Top and bottom are offsets: the factory scales their X and Y, not Z, by ScalingFactor and
    /// subtracts them from the spawn center. SpriteHeight times ScalingFactor gives the height of
    /// the hit span.
    /// </summary>
    [Serializable]
    public class ObstacleData
    {
        // Top of the obstacle.
        public Vector3 ObstacleTop;

        // Bottom of the obstacle.
        public Vector3 ObstacleBottom;

        // Sprite of the upper left segment.
        public Sprite LeftSprite;

        // Sprite of the upper right segment.
        public Sprite RightSprite;

        // Shift of the sprite position.
        public Vector3 SpriteShift;

        // Segment scale in the X and Y axes.
        public Vector3 LeftSpriteScale;

        // Segment scale in the X and Y axes.
        public Vector3 RightSpriteScale;

        // Parameter in layering order of the upper left sprite.
        public int LeftSpriteOrderInLayer;

        // Parameter in layering order of the right sprite.
        public int RightSpriteOrderInLayer;

        // Sprite height.
        public float SpriteHeight;

        // Scaling factor for the required axis.
        public float ScalingFactor;

        // Obstacle reward in UW.
        public int ObstacleBonusScore;
    }
}
