using System;

namespace H.Games.BBQCoaster.Scripts.Paths.Data.Segments
{
    /// <summary>
    /// Describes the S-shaped slope with all necessary parameters.
    /// </summary>
    [Serializable]
    public class SSlopeData
    {
        /// <summary>
        /// Same three values as SlopeData, kept as its own type for RampData.
        /// </summary>
        public float Length;
        public float Height;
        public float Stiffness;
    }
}
