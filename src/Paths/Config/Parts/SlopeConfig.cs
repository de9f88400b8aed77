/*
 * Serializable set of ranges from which GetRandom draws a SlopeData, taking length, height and
 * stiffness independently from their own FloatRange.
 */
using H.Games.BBQCoaster.Scripts.Maths;
using H.Games.BBQCoaster.Scripts.Paths.Data.Parts;
using System;

namespace H.Games.BBQCoaster.Scripts.Paths.Config.Parts
{
    [Serializable]
    public class SlopeConfig
    {
        public FloatRange SlopeLength;
        public FloatRange SlopeHeight;
        public FloatRange Stiffness;

        /// <summary>
        /// Each call builds a new SlopeData.
        /// </summary>
        public SlopeData GetRandom()
        {
            return new SlopeData
            {
                Length = SlopeLength.GetRandom(),
                Height = SlopeHeight.GetRandom(),
                Stiffness = Stiffness.GetRandom(),
            };
        }
    }
}
