/*
 * Keeps two pools of inactive segment objects, one made from the path template and one from the
 * obstacle template, filled to the configured sizes in Awake. A fetch activates and hands out the
 * segment at the front of its pool. When that pool is empty it instantiates a new segment instead,
 * so a fetch does not run out of stock. A return deactivates each segment, re-enables its 2D
 * collider and sets its local z to 0, then appends it to the matching pool. Each created segment
 * is parented under this object, and its active SpriteColorSwitcher children get the shared score
 * controller.
 */
using System.Collections.Generic;
using H.Games.BBQCoaster.Scripts.Gameplay;
using H.Games.BBQCoaster.Scripts.Output.Colors;
using UnityEngine;

namespace H.Games.BBQCoaster.Scripts.Paths
{
    public class SegmentPool : MonoBehaviour
    {
        [SerializeField] private int startPathPoolSize;
        [SerializeField] private int startObstaclePoolSize;
        [SerializeField] private GameObject pathTemplate = null;
        [SerializeField] private GameObject obstacleTemplate = null;
        [SerializeField] private ScoreController scoreController = null;

        /// <summary>
        /// Idle path segments: index 0 is handed out first, and returned segments are added at the
        /// end.
        /// </summary>
        private List<Segment> segments;
        private List<Segment> obstacleSegments;

        private void Awake()
        {
            // Filling the pools here means the lists exist before any component's Start fetches
            // from them.
            InitSegmentsPool();
            InitObstacleSegmentsPool();
        }

        private void InitSegmentsPool()
        {
            segments = new List<Segment>(startPathPoolSize);

            for (int i = 0; i < startPathPoolSize; i++)
            {
                var segment = CreateSegment();
                segment.gameObject.SetActive(false);
                segments.Add(segment);
            }
        }

        private void InitObstacleSegmentsPool()
        {
            obstacleSegments = new List<Segment>(startObstaclePoolSize);

            for (int i = 0; i < startObstaclePoolSize; i++)
            {
                var segment = CreateObstacleSegment();
                segment.gameObject.SetActive(false);
                obstacleSegments.Add(segment);
            }
        }

        public Segment FetchSegment()
        {
            if (segments.Count > 0)
            {
                var segment = segments[0];
                segment.gameObject.SetActive(true);
                // RemoveAt(0) shifts every remaining entry down, so each fetch costs time in
                // proportion to the pool size.
                segments.RemoveAt(0);

                return segment;
            }

            // Growth path: the new segment goes into the pool only when it is later returned.
            return CreateSegment();
        }

        /// <summary>
        /// Items are not checked for duplicates, so returning the same segment twice adds it to the
        /// pool twice.
        /// </summary>
        public void ReturnSegments(Segment[] items)
        {
            CleanUp(items);
            segments.AddRange(items);
        }

        private void CleanUp(Segment[] segments)
        {
            foreach (var segment in segments)
                CleanUp(segment);
        }

        private void CleanUp(Segment segment)
        {
            segment.gameObject.SetActive(false);

            // GetComponent must find a Collider2D on the segment's own object, or setting enabled
            // throws.
            CleanUpCollider(segment);
            CleanUpLocalPosition(segment);
        }

        /// <summary>
        /// Only z is reset; x and y keep the values the segment had when it was returned.
        /// </summary>
        private void CleanUpLocalPosition(Segment segment)
        {
            var position = segment.transform.localPosition;
            position.z = 0f;
            segment.transform.localPosition = position;
        }

        private void CleanUpCollider(Segment segment)
        {
            var collider = segment.GetComponent<Collider2D>();
            collider.enabled = true;
        }

        private Segment CreateSegment()
        {
            // The new instance is created as a child of this pool object.
            var go = Instantiate(pathTemplate, transform);

            // Without includeInactive, switchers on inactive children are not found and get no
            // score controller.
            var switchers = go.GetComponentsInChildren<SpriteColorSwitcher>();
            foreach (var switcher in switchers)
            {
                switcher.ScoreController = scoreController;
            }

            // Returns null if the template's root object has no Segment component.
            return go.GetComponent<Segment>();
        }

        public Segment FetchObstacleSegment()
        {
            if (obstacleSegments.Count > 0)
            {
                var segment = obstacleSegments[0];
                segment.gameObject.SetActive(true);
                obstacleSegments.RemoveAt(0);

                return segment;
            }

            // Same growth path as for path segments.
            return CreateObstacleSegment();
        }

        private Segment CreateObstacleSegment()
        {
            var go = Instantiate(obstacleTemplate, transform);

            var switchers = go.GetComponentsInChildren<SpriteColorSwitcher>();
            foreach (var switcher in switchers)
            {
                switcher.ScoreController = scoreController;
            }

            return go.GetComponent<Segment>();
        }

        public void ReturnObstacleSegments(Segment[] items)
        {
            CleanUp(items);
            obstacleSegments.AddRange(items);
        }
    }
}
