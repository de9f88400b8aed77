using System;

namespace H.Games.BBQCoaster.Scripts.Paths.Data.Segments
{
    /// <summary>
    /// Describes the corner with all necessary parameters.
    /// </summary>
    [Serializable]
    public class CornerData
    {
        /// <summary>
        /// The length of the corner.
        /// </summary>
        public float Length;

        /// <summary>
        /// Corner Height.
        /// </summary>
        public float Height;

        /// <summary>
        /// Configured grip of the tram.
        /// </summary>
        public float Stiffness;
    }
}
