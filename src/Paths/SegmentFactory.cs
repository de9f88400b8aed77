/*
 * Turns a few control points into a sampled Bezier track segment taken from the segment pool. Each
 * public shape (straight line, ramp, S-slope, curve) only chooses control points. CreateSegment
 * samples them with BeziersCurves at the configured density, derives line-renderer points with
 * optional flat join points and a thinner set of collider points, then calls Segment.Init.
 * Obstacle segments skip sampling, use the two given points directly and are drawn with a sprite.
 */
using System.Linq;
using H.Games.BBQCoaster.Scripts.Extensions;
using H.Games.BBQCoaster.Scripts.Maths;
using UnityEngine;

namespace H.Games.BBQCoaster.Scripts.Paths
{
    public class SegmentFactory : MonoBehaviour
    {
        [SerializeField]
        private float density;

        [SerializeField]
        private int joinPoints;

        [SerializeField]
        private SegmentPool segmentPool;

        public Segment CreateLine(Vector3 start, Vector3 end)
        {
            return CreateSegment(new[] { start, end }, false);
        }

        public Segment CreateRamp(Vector3 start, Vector3 end, float stiffness)
        {
            var midRampPosition = CalculateMidRampPosition(start, end, stiffness);
            return CreateSegment(new[] { start, midRampPosition, end }, false);
        }

        /// <summary>
        /// Places one middle control point at the lower of the two heights, with its x moving from
        /// the center toward the higher end as stiffness grows. Start (0,0), end (10,4) and
        /// stiffness 0.5 give (7.5,0); start (0,4) and end (10,0) give (2.5,0).
        /// </summary>
        private Vector3 CalculateMidRampPosition(Vector3 start, Vector3 end, float stiffness)
        {
            var minY = Mathf.Min(start.y, end.y);
            var diff = end.x - start.x;

            if(start.y < end.y)
            {
                var x = start.x + diff * 0.5f + diff * 0.5f * stiffness;
                return new Vector3(x, minY, start.z);
            }
            else
            {
                var x = start.x + diff * 0.5f - diff * 0.5f * stiffness;
                return new Vector3(x, minY, start.z);
            }
        }

        public Segment CreateSSlope(Vector3 start, Vector3 end, float stiffness)
        {
            var xOff = end.x - start.x;

            // Two points at start height and two at end height keep both ends flat. Start (0,0),
            // end (10,-4) and stiffness 0.4 give (2,0), (4,0), (6,-4) and (8,-4).
            var level1Point = start + Vector3.right * xOff * stiffness * 0.5f;
            var level2Point = start + Vector3.right * xOff * stiffness;

            var level3Point = end + Vector3.left * xOff * stiffness;
            var level4Point = end + Vector3.left * xOff * stiffness * 0.5f;

            return CreateSegment(new[] { start, level1Point, level2Point, level3Point, level4Point, end }, true);
        }

        public Segment CreateCurve(Vector3 start, Vector3 end, float startAngle, float endAngle, float stiffness)
        {
            var distance = (end - start).magnitude;
            // Handles point along the given directions, each half of stiffness times the
            // start-to-end distance long; distance 10 and stiffness 0.6 give handles 3 units long.
            var startControlPoint = start + (Vector3)UnityEngine.Vector2.right.GetRotated(startAngle) * distance * stiffness * 0.5f;
            var endControlPoint = end + (Vector3)UnityEngine.Vector2.left.GetRotated(endAngle) * distance * stiffness * 0.5f;

            return CreateSegment(new[] { start, startControlPoint, endControlPoint, end }, true);
        }

        private Segment CreateSegment(Vector3[] controlPoints, bool addJoinPoints)
        {
            var segment = segmentPool.FetchSegment();
            var points = BeziersCurves.GetCurve(controlPoints, density);
            var linePoints = GetLineRendererPoints(points, addJoinPoints);
            // Collider points come from the sampled points, not the line points, so join points
            // never reach the collider.
            var edgePoints = GetEdgeColliderPoints(points);
            segment.Init(linePoints, edgePoints);
            return segment;
        }

        private Vector2[] GetEdgeColliderPoints(Vector3[] points)
        {
            if (points.Length > 2)
            {
                // Keeps the even indices and then the last point: 7 points give indices 0, 2, 4
                // and 6, while 6 points give 0, 2, 4 and 5.
                var n = points.Length / 2;
                var result = new Vector2[n + 1];

                for (int i = 0; i < n; i++)
                {
                    result[i] = points[2 * i];
                }

                result[result.Length - 1] = points.Last();
                return result;
            }

            var simpleResult = new Vector2[points.Length];
            for (int i = 0; i < points.Length; i++)
            {
                simpleResult[i] = points[i];
            }

            return simpleResult;
        }

        private Vector3[] GetLineRendererPoints(Vector3[] points, bool addJoinPoints)
        {
            if (addJoinPoints && joinPoints > 0 && points.Length > 2)
            {
                // Trace with joinPoints 2 and five sampled points p0 to p4: the result has 9
                // slots, with p0 at 0, p4 at 8 and p1 to p3 at 3 to 5. The start loop fills slot 2
                // from p0 and p1, then slot 1 from p0 and slot 2. The end loop fills slot 6 from
                // p4 and p3, then slot 7 from p4 and slot 6.
                var result = new Vector3[points.Length + 2 * joinPoints];

                result[0] = points[0];
                result[result.Length - 1] = points[points.Length - 1];

                for (int i = 1; i < points.Length - 1; i++)
                {
                    result[joinPoints + i] = points[i];
                }

                // Filled from the inside out, since each join point is built from the one computed
                // just before it.
                for (int i = 0; i < joinPoints; i++)
                {
                    result[joinPoints - i] = CalcualteJoinPoint(result[0], result[joinPoints + 1 - i]);
                }

                for (int i = 0; i < joinPoints; i++)
                {
                    result[result.Length - 1 - joinPoints + i] = CalcualteJoinPoint(result[result.Length - 1], result[result.Length - 2 - joinPoints + i]);
                }

                return result;
            }

            return points;
        }

        /// <summary>
        /// Takes the midpoint of the two points and snaps it onto the horizontal or vertical line
        /// through edgePoint, whichever axis dominates. Edge (0,0) and mid (4,1) give (2,0.5),
        /// which becomes (2,0); ties snap x.
        /// </summary>
        private static Vector3 CalcualteJoinPoint(Vector3 edgePoint, Vector3 midPoint)
        {
            var result = (edgePoint + midPoint) * 0.5f;
            var diff = result - edgePoint;

            if (Mathf.Abs(diff.y) < Mathf.Abs(diff.x))
            {
                result.y = edgePoint.y;
            }
            else
            {
                result.x = edgePoint.x;
            }

            return result;
        }

        public Segment CreateCurve(Vector3 start, Vector3 end, float startAngle, float endAngle, float stiffness, Material material)
        {
            var result = CreateCurve(start, end, startAngle, endAngle, stiffness);
            // Set after CreateCurve, because Init applies the default material.
            result.SetMaterial(material);
            return result;
        }

        public Segment CreateObstacleCurve(Vector3 start, Vector3 end, Sprite sprite, Vector3 spriteShift, Vector3 scale, bool flip)
        {
            var segment = CreateObstacleCurve(new[] { start, end });

            // The sprite anchors at end, or at start when flip is set, plus the shift; z keeps the
            // transform's own z plus spriteShift.z.
            var position = flip ? start : end;
            position += spriteShift;

            var tempPos = segment.transform.position;
            segment.transform.position = new Vector3(position.x, position.y, tempPos.z + spriteShift.z);
            segment.transform.localScale = scale;

            segment.SetSprite(sprite);
            return segment;
        }

        private Segment CreateObstacleCurve(Vector3[] controlPoints)
        {
            return CreateObstacleSegment(controlPoints);
        }


        private Segment CreateObstacleSegment(Vector3[] controlPoints)
        {
            // Control points are used as they are, with no Bezier sampling and no join points.
            var linePoints = GetLineRendererPoints(controlPoints, false);

            var segment = segmentPool.FetchObstacleSegment();
            segment.Init(linePoints, GetEdgeColliderPoints(controlPoints));
            return segment;
        }
    }
}
