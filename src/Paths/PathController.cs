/*
 * Keeps a rolling list of track parts around the player, ordered along x. Start optionally seeds
 * Unity's random generator and lays the starting ramp. It then runs a coroutine that alternates
 * between adding one part at the front and removing one at the back, with half of cleanUpInterval
 * between steps. Removed parts hand their activators, deactivators and segments back to their
 * pools. RebuildForContinue trims the parts behind a given position and puts a fresh starting ramp
 * just before the remaining track.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using H.Games.BBQCoaster.Scripts.Paths.Obstacle;

namespace H.Games.BBQCoaster.Scripts.Paths
{
    public class PathController : MonoBehaviour
    {
        [Header("Settings")]
        [SerializeField]
        private bool predefinedRandomInitSeed;

        [SerializeField]
        private int randomInitSeed;

        [SerializeField]
        private Vector3 startPosition;

        [SerializeField]
        private float visibleOffset;

        [SerializeField]
        private float cleanUpInterval;

        [SerializeField]
        private bool addJoins;

        [Header("Dependencies")]
        [SerializeField]
        private Transform playerTransform;

        [SerializeField]
        private PartProvider partProvider;

        [SerializeField]
        private SegmentPool segmentPool;

        [SerializeField]
        private ActivatorFactory activatorFactory;

        [SerializeField]
        private DeactivatorFactory deactivatorFactory;
 
        /// <summary>
        /// Ordered oldest to newest, and each new part starts at the previous part's End. InitPath
        /// leaves the list non-empty, which Last() and FirstPart rely on.
        /// </summary>
        private List<Part> parts;

        private WaitForSeconds cleanUpEnumerator;

        public Part FirstPart
        {
            get { return parts[0]; }
        }
        
        private void Awake()
        {
            parts = new List<Part>();
            // Half the interval, because UpdatePath waits twice per round, so one add-and-remove
            // round takes cleanUpInterval. One cached object serves every wait.
            cleanUpEnumerator = new WaitForSeconds(cleanUpInterval / 2);
        }

        private void Start()
        {
            if (predefinedRandomInitSeed)
            {
                // A fixed seed makes the UnityEngine.Random sequence repeatable, and
                // PartProvider's draws read that sequence.
                Random.InitState(randomInitSeed);
            }

            InitPath();
            StartCoroutine(UpdatePath());
        }

        private IEnumerator UpdatePath()
        {
            // At most one part is added and one removed per round, so fast movement is caught up
            // over several rounds.
            while (true)
            {
                TryAddNewPart();
                yield return cleanUpEnumerator;
                TryRemoveOldPath();
                yield return cleanUpEnumerator;
            }
        }

        private void TryAddNewPart()
        {
            if (CanAddNewPart())
            {
                AppendPath();
            }
        }

        private bool CanAddNewPart()
        {
            // Compares the newest part's Start, not its End, with the player. With the player at x
            // 100 and visibleOffset 50, a part starting at 140 triggers another append, while one
            // starting at 160 does not.
            return parts.Last().Start.x - playerTransform.position.x < visibleOffset;
        }

        private void TryRemoveOldPath()
        {
            TryRemoveOldPart();
            TryRemoveOldObstacle();
        }

        private void TryRemoveOldObstacle()
        {
            partProvider.TryRemoveOldObstacle();
        }

        private void TryRemoveOldPart()
        {
            // Only the oldest part is checked, and it is removed once the player is more than
            // visibleOffset past its End.
            if (parts.Count > 0)
            {
                var part = parts[0];
                if (CanRemovePart(part))
                {
                    // Pooled pieces go back before the part leaves the list.
                    activatorFactory.Return(part.Activators);
                    deactivatorFactory.Return(part.Deactivators);
                    segmentPool.ReturnSegments(part.Segments);
                    parts.RemoveAt(0);
                }
            }
        }

        private bool CanRemovePart(Part part)
        {
            return playerTransform.position.x - part.End.x > visibleOffset;
        }

        private void InitPath()
        {
            var startingRamp = partProvider.CreateStartingRamp(startPosition);
            parts.Add(startingRamp);

            // With addJoins on, a flat join follows the starting ramp and every random part.
            if (addJoins)
            {
                var horizontalJoin = partProvider.CreateHorizontalJoin(startingRamp.End);
                parts.Add(horizontalJoin);
            }
        }

        private void AppendPath()
        {
            var start = parts.Last().End;
            var part = partProvider.CreateRandomPart(start);
            parts.Add(part);

            if (addJoins)
            {
                var horizontalJoin = partProvider.CreateHorizontalJoin(part.End);
                parts.Add(horizontalJoin);
            }
        }

        /// <summary>
        /// Parts lying before the one that contains position are returned to the pools. A new
        /// starting ramp is then shifted so its End meets the Start of the first kept part. If no
        /// part contains position, nothing is removed, and the ramp is still placed before the
        /// current first part.
        /// </summary>
        public void RebuildForContinue(Vector3 position)
        {
            var bestIndex = GetPartIndexForPosition(position);

            if (bestIndex > 0)
            {
                for (int i = 0; i < bestIndex; i++)
                {
                    var part = parts[i];

                    activatorFactory.Return(part.Activators);
                    deactivatorFactory.Return(part.Deactivators);
                    segmentPool.ReturnSegments(part.Segments);
                }
                parts.RemoveRange(0, bestIndex);
            }

            var startingPart = partProvider.CreateStartingRamp(startPosition);

            if (parts.Count > 0)
            {
                AdjustPosition(startingPart, parts[0]);
                parts.Insert(0, startingPart);
            }
            else
            {
                parts.Add(startingPart);
            }
        }

        /// <summary>
        /// Finds the first part whose x span contains position.x, with both ends inclusive, so a
        /// point on a shared boundary belongs to the earlier part; returns -1 when no part contains
        /// it.
        /// </summary>
        private int GetPartIndexForPosition(Vector3 position)
        {
            int bestIndex = -1;

            for (int i = 0; i < parts.Count; i++)
            {
                var part = parts[i];
                if (part.Start.x <= position.x)
                {
                    if (position.x <= part.End.x)
                    {
                        return i;
                    }
                }
            }

            return bestIndex;
        }

        private void AdjustPosition(Part partToAdjust, Part nextPart)
        {
            // Example: a ramp ending at (10,5) and a next part starting at (40,2) give a
            // translation of (30,-3).
            var translation = nextPart.Start - partToAdjust.End;
            partToAdjust.Translate(translation);
        }
        
        public Segment GetSegment(Vector3 position)
        {
            // Returns null when position lies outside every part.
            var bestIndex = GetPartIndexForPosition(position);
            if (bestIndex > -1)
            {
                var part = parts[bestIndex];
                return part.GetSegment(position);
            }

            return null;
        }
        
        public List<Obstacle.Obstacle> GetObstaclesList() => partProvider.GetObstaclesList();
    }
}
