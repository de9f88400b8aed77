using System;

namespace H.Games.BBQCoaster.Scripts.Paths.Data.Segments
{
    /// <summary>
    /// Describes the line with all necessary parameters.
    /// </summary>
    [Serializable]
    public class LineData
    {
        /// <summary>
        /// The length of the line.
        /// </summary>
        public float Length;
    }
}
