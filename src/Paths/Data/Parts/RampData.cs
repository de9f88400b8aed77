using System;
using H.Games.BBQCoaster.Scripts.Paths.Data.Segments;

namespace H.Games.BBQCoaster.Scripts.Paths.Data.Parts
{
    /// <summary>
    /// Describes the Ramp part.
    /// </summary>
    [Serializable]
    public class RampData
    {
        /// <summary>
        /// Length of the platform before the slope.
        /// </summary>
        public float FirstPlatformLength;

        /// <summary>
        /// Length of the platform after the slope.
        /// </summary>
        public float SecondPlatformLength;

        /// <summary>
        /// Slope with required parameters.
        /// </summary>
        public SSlopeData Slope;
    }
}
