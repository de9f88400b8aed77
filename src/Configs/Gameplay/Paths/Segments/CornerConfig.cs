/*
 * Ranges for a corner segment; GetRandom samples length, height and stiffness independently into a
 * new CornerData. JumpingRampConfig uses two of these.
 */
using H.Games.BBQCoaster.Scripts.Configs.Common;
using H.Games.BBQCoaster.Scripts.Maths;
using H.Games.BBQCoaster.Scripts.Paths.Data.Segments;
using UnityEngine;

namespace H.Games.BBQCoaster.Scripts.Configs.Gameplay.Paths.Segments
{
    [CreateAssetMenu(menuName = "Dorrania/Config/Gameplay/Paths/Segments/CornerConfig")]
    public class CornerConfig : BaseConfig
    {
        public FloatRange Length;
        public FloatRange Height;
        public FloatRange Stiffness;

        public CornerData GetRandom()
        {
            return new CornerData
            {
                Length = Length.GetRandom(),
                Height = Height.GetRandom(),
                Stiffness = Stiffness.GetRandom(),
            };
        }
    }
}
