using System.Linq;
using UnityEngine;

namespace H.Games.BBQCoaster.Scripts.Paths
{
    /// <summary>
    /// Part of the track, consists of segments.
    /// </summary>
    public class Part
    {
        private readonly Segment[] segments;
        private readonly Activator[] activators;
        private readonly Deactivator[] deactivators;

        /// <summary>
        /// Null helper arrays become empty ones so callers can always loop over them.
        /// </summary>
        public Part(Segment[] segments, Activator[] activators = null, Deactivator[] deactivators = null)
        {
            this.segments = segments;

            foreach (var segment in segments)
            {
                segment.gameObject.SetActive(true);
            }

            this.activators = activators ?? new Activator[0];
            this.deactivators = deactivators ?? new Deactivator[0];
        }

        public Segment[] Segments => segments;

        public Activator[] Activators => activators;

        public Deactivator[] Deactivators => deactivators;

        /// <summary>
        /// Start of the part.
        /// </summary>
        public Vector3 Start => segments.First().Start;

        /// <summary>
        /// End of the part.
        /// </summary>
        public Vector3 End => segments.Last().End;
        
        public Segment FirstSegment => segments.First();

        /// <summary>
        /// Moves the part to the given translation.
        /// </summary>
        /// <param name="translation">Translation to apply.</param>
        public void Translate(Vector3 translation)
        {
            foreach (var segment in segments)
            {
                segment.Translate(translation);
            }
        }

        /// <summary>
        /// Gets the segment under the given real position.
        /// </summary>
        /// <param name="position">Real position under the segment.</param>
        /// <returns>Segment under the given position.</returns>
        public Segment GetSegment(Vector3 position)
        {
            foreach (var segment in segments)
            {
                // Inclusive on both ends, so a point on a shared boundary goes to the earlier
                // segment.
                if (segment.Start.x <= position.x && position.x <= segment.End.x)
                {
                    return segment;
                }
            }

            // Null means no segment spans this x; WarningSign treats that as danger.
            return null;
        }
        
        public Vector3 GetPartCenter()
        {
            // The middle index rounds up for even counts: four segments use index 2.
            var segment = segments[segments.Length / 2];
            return segment.RealPosition;
        }
    }
}
