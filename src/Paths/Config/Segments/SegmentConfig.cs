using H.Games.BBQCoaster.Scripts.Maths;
using H.Games.BBQCoaster.Scripts.Paths.Data.Segments;
using System;

namespace H.Games.BBQCoaster.Scripts.Paths.Config.Segments
{
    /// <summary>
    /// Determines all parameters that are needed to create a random segment.
    /// </summary>
    [Serializable]
    public class SegmentConfig
    {
        // Segment length range.
        public FloatRange Length;

        /// <summary>
        /// Generates a random <see cref="SegmentData"/> from this config.
        /// </summary>
        public SegmentData GetRandom()
        {
            // Only the length is random here.
            return new SegmentData
            {
                Length = Length.GetRandom()
            };
        }
    }
}
