/*
 * Holds the length range for a line segment; GetRandom returns a new LineData with one length
 * sampled from it, so each call can differ.
 */
using H.Games.BBQCoaster.Scripts.Configs.Common;
using H.Games.BBQCoaster.Scripts.Maths;
using H.Games.BBQCoaster.Scripts.Paths.Data.Segments;
using UnityEngine;

namespace H.Games.BBQCoaster.Scripts.Configs.Gameplay.Paths.Segments
{
    [CreateAssetMenu(menuName = "Dorrania/Config/Gameplay/Paths/Segments/LineConfig")]
    public class LineConfig : BaseConfig
    {
        #region Fields
        [SerializeField] private FloatRange length;
        #endregion

        #region Methods
        public LineData GetRandom()
        {
            return new LineData
            {
                Length = length.GetRandom()
            };
        }
        #endregion
    }
}
