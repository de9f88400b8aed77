/*
 * Builds an Obstacle from its data at a given center. It scales the data's top and bottom offsets
 * in x and y by ScalingFactor, subtracts them from the center to get the two sprite ends, and asks
 * SegmentFactory for a left and a right curve between those ends with mirrored sprite shifts. The
 * hit band is the scaled SpriteHeight centered on the given point.
 */
using H.Games.BBQCoaster.Scripts.Paths.Data.Obstacles;
using UnityEngine;

namespace H.Games.BBQCoaster.Scripts.Paths.Obstacle
{
    public class ObstacleFactory : MonoBehaviour
    {
        [SerializeField]
        private SegmentFactory segmentFactory;
        
        public Obstacle CreateObstacle(Vector3 center, ObstacleData data)
        {
            // z is left unscaled. With ScalingFactor 2 and ObstacleTop (1, 3, 0), the offset is
            // (2, 6, 0); at center (10, 0, 0) the left end is (8, -6, 0).
            var obstacleTop =
                new Vector3(
                    data.ScalingFactor * data.ObstacleTop.x,
                    data.ScalingFactor * data.ObstacleTop.y,
                    data.ObstacleTop.z);

            var leftSpriteEnd = center - obstacleTop;

            var obstacleBottom =
                new Vector3(
                    data.ScalingFactor * data.ObstacleBottom.x,
                    data.ScalingFactor * data.ObstacleBottom.y,
                    data.ObstacleBottom.z);

            var rightSpriteEnd = center - obstacleBottom;

            var leftSegment = segmentFactory.CreateObstacleCurve(leftSpriteEnd, rightSpriteEnd, data.LeftSprite,
                -data.SpriteShift, data.ScalingFactor * data.LeftSpriteScale, false);

            var rightSegment = segmentFactory.CreateObstacleCurve(rightSpriteEnd, leftSpriteEnd, data.RightSprite,
                data.SpriteShift, data.ScalingFactor * data.RightSpriteScale, true);
            
            // Half the scaled height on each side: SpriteHeight 4 and ScalingFactor 2 give a band
            // from y-4 to y+4 around the center.
            var obstacleTopCenter = new Vector3(center.x, center.y + (data.ScalingFactor * data.SpriteHeight/2), center.z);
            var obstacleBottomCenter = new Vector3(center.x, center.y - (data.ScalingFactor * data.SpriteHeight/2), center.z);

            // Left comes first because Obstacle applies sorting orders by array index.
            return new Obstacle(obstacleBottomCenter, obstacleTopCenter, new[] {leftSegment, rightSegment},
                data.ObstacleBonusScore, data.LeftSpriteOrderInLayer, data.RightSpriteOrderInLayer);
        }
    }
}
