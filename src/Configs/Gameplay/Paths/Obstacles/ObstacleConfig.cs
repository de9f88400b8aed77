/*
 * Authoring asset for one obstacle type. GetRandom copies the fixed sprite, scale, sorting order
 * and geometry settings into a fresh ObstacleData and rolls only the scaling factor from its
 * range. Each call returns a new instance, but the Sprite references are shared with the asset.
 */
using H.Games.BBQCoaster.Scripts.Configs.Common;
using H.Games.BBQCoaster.Scripts.Maths;
using H.Games.BBQCoaster.Scripts.Paths.Data.Obstacles;
using UnityEngine;

namespace H.Games.BBQCoaster.Scripts.Configs.Gameplay.Paths.Obstacles
{
    [CreateAssetMenu(menuName = "Dorrania/Config/Gameplay/Paths/Obstacles/ObstacleConfig")]
    public class ObstacleConfig : BaseConfig
    {
        #region Fields
        [Header("Probability Settings")]
        [SerializeField] internal int group;
        [SerializeField] private int interval;
        [SerializeField] private int maxCount;
        [Header("Obstacle Settings")]
        [SerializeField] private Vector3 obstacleTop;
        [SerializeField] private Vector3 obstacleBottom;
        [SerializeField] private Sprite leftSprite;
        [SerializeField] private Sprite rightSprite;
        [SerializeField] private int rightSpriteOrderInLayer;
        [SerializeField] private FloatRange scalingFactor;
        [SerializeField] private Vector3 leftSpriteScale;
        [SerializeField] private Vector3 rightSpriteScale;
        [SerializeField] private float spriteHeight;
        [SerializeField] private float horizontalMargin;
        [SerializeField] private int obstacleBonusScore;
        #endregion

        #region Properties
        /// <summary>
        /// Default for new assets: order -1 draws the left sprite beneath renderers at the default
        /// order 0 in the same sorting layer.
        /// </summary>
        [SerializeField] private int leftSpriteOrderInLayer = -1;
        [SerializeField] private Vector3 spriteShift = new Vector3(0.4f, 0.1f, -0.001f);

        /// <summary>
        /// Static, so one value is shared by every ObstacleConfig and holds the margin of whichever
        /// config last called GetRandom.
        /// </summary>
        public static float HorizontalMargin;
        #endregion

        #region Methods
        public ObstacleData GetRandom()
        {
            // Written as a side effect of each roll, so readers of HorizontalMargin see the margin
            // of the obstacle generated most recently, not a per-obstacle value.
            HorizontalMargin = horizontalMargin;

            return new ObstacleData
            {
                ObstacleTop = obstacleTop,
                ObstacleBottom = obstacleBottom,
                LeftSprite = leftSprite,
                RightSprite = rightSprite,
                ScalingFactor = scalingFactor.GetRandom(),
                LeftSpriteScale = leftSpriteScale,
                RightSpriteScale = rightSpriteScale,
                LeftSpriteOrderInLayer = leftSpriteOrderInLayer,
                RightSpriteOrderInLayer = rightSpriteOrderInLayer,
                SpriteShift = spriteShift,
                SpriteHeight = spriteHeight,
                ObstacleBonusScore = obstacleBonusScore
            };
        }
        #endregion
    }
}
