using System;

namespace H.Games.BBQCoaster.Scripts.Paths.Data.Parts
{
    /// <summary>
    /// Describes the slope of the Hill part.
    /// </summary>
    [Serializable]
    public class SlopeData
    {
        /// <summary>
        /// Grip of the Tram when it miss the rails.
        /// </summary>
        public float Stiffness;

        /// <summary>
        /// Length of the slope.
        /// </summary>
        public float Length;

        /// <summary>
        /// Height of the slope.
        /// </summary>
        public float Height;
    }
}
