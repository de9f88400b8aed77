using System;

namespace H.Games.BBQCoaster.Scripts.Paths.Data.Segments
{
    /// <summary>
    /// Describes the segment with all necessary parameters.
    /// </summary>
    [Serializable]
    public class SegmentData
    {
        /// <summary>
        /// The length of the segment.
        /// </summary>
        public float Length;
    }
}
