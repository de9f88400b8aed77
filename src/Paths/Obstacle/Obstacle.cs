/*
 * Runtime obstacle made of exactly two track segments, left then right, plus a vertical hit band.
 * The constructor shows the segments and sets their sorting orders. IsInsideObstacle tests a
 * position against that band, MarkAsUsed and IsObstacleUsed record that the obstacle has been
 * triggered, and ReplaceWithBurningOne hides the segments and places a burning object at the
 * center.
 */
using System.Linq;
using H.Games.BBQCoaster.Scripts.Configs.Gameplay.Paths.Obstacles;
using UnityEngine;

namespace H.Games.BBQCoaster.Scripts.Paths.Obstacle
{
    public class Obstacle
    {
        private bool obstacleUsed;

        private readonly Vector3 obstacleBegin;
        private readonly Vector3 obstacleEnd;
        /// <summary>
        /// Midpoint of the bottom and top points; it anchors both the horizontal margin test and
        /// the burning replacement.
        /// </summary>
        private readonly Vector3 obstacleCenter;

        private readonly Segment[] segments;

        private int obstacleBonusScore;

        /// <summary>
        /// The segments array needs at least two entries: index 0 takes the left sorting order and
        /// index 1 the right.
        /// </summary>
        public Obstacle(Vector3 obstacleBottom, Vector3 obstacleTop, Segment[] segments, int obstacleBonusScore,
            int leftSpriteOrderInLayer, int rightSpriteOrderInLayer)
        {
            this.segments = segments;
            obstacleBegin = obstacleBottom;
            obstacleEnd = obstacleTop;
            obstacleCenter = (obstacleBottom + obstacleTop) / 2;

            foreach (var segment in segments)
            {
                segment.gameObject.SetActive(true);
            }

            segments[0].gameObject.GetComponent<SpriteRenderer>()
                .sortingOrder = leftSpriteOrderInLayer;
            segments[1].gameObject.GetComponent<SpriteRenderer>()
                .sortingOrder = rightSpriteOrderInLayer;
            this.obstacleBonusScore = obstacleBonusScore;
        }

        public Segment[] Segments => segments;

        /// <summary>
        /// Right end of the last segment, which ObstacleProvider compares with the player to decide
        /// removal.
        /// </summary>
        public Vector3 End => segments.Last().End;

        public bool IsObstacleUsed()
        {
            return obstacleUsed;
        }

        /// <summary>
        /// A position hits when its x is within HorizontalMargin of the center and its y lies
        /// between the bottom and top, with both bounds inclusive. With center x 10, margin 1,
        /// bottom y -2 and top y 2, the point (10.5, 0) hits and (12, 0) does not.
        /// </summary>
        public bool IsInsideObstacle(Vector3 position)
        {
            if (IsInsideHorizontalMargin(position))
            {
                if (position.y >= obstacleBegin.y && position.y <= obstacleEnd.y)
                {
                    return true;
                }
            }

            return false;
        }

        private bool IsInsideHorizontalMargin(Vector3 position)
        {
            return position.x >= obstacleCenter.x - ObstacleConfig.HorizontalMargin
                   && position.x <= obstacleCenter.x + ObstacleConfig.HorizontalMargin;
        }

        public void MarkAsUsed()
        {
            obstacleUsed = true;
        }

        /// <summary>
        /// The segments are hidden even when no burning object is given, so a full pool still
        /// removes the visible obstacle.
        /// </summary>
        public void ReplaceWithBurningOne(GameObject burningObstacle)
        {
            HideSegments();

            if (burningObstacle != null)
            {
                burningObstacle.transform.position = obstacleCenter;
                burningObstacle.SetActive(true);
                ActivateParticles(burningObstacle);
            }
        }

        private static void ActivateParticles(GameObject burningObstacle)
        {
            var particles = burningObstacle.GetComponentsInChildren<ParticleSystem>();
            foreach (var particle in particles)
                particle.Play();
        }

        private void HideSegments()
        {
            foreach (var segment in segments)
            {
                segment.gameObject.SetActive(false);
            }
        }

        public int GetObstacleBonusScore()
        {
            return obstacleBonusScore;
        }
    }
}
