using H.Games.BBQCoaster.Scripts.Maths;
using H.Games.BBQCoaster.Scripts.Paths.Data.Segments;
using System;

namespace H.Games.BBQCoaster.Scripts.Paths.Config.Segments
{
    /// <summary>
    /// Determines all parameters that are needed to create a random corner.
    /// </summary>
    [Serializable]
    public class CornerConfig
    {
        // Segment length range.
        public FloatRange Length;

        // Segment height change range.
        public FloatRange Height;

        // Segment stiffness range.
        public FloatRange Stiffness;

        /// <summary>
        /// Generates a random <see cref="CornerData"/> from this config.
        /// </summary>
        public CornerData GetRandom()
        {
            // The three ranges are drawn independently of each other.
            return new CornerData
            {
                Length = Length.GetRandom(),
                Height = Height.GetRandom(),
                Stiffness = Stiffness.GetRandom()
            };
        }
    }
}
