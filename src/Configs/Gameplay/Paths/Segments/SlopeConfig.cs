/*
 * Ranges for one slope segment of a hill; GetRandom samples length, height and stiffness
 * independently into a new SlopeData. HillConfig holds an ordered array of these and calls
 * GetRandom on each.
 */
using H.Games.BBQCoaster.Scripts.Configs.Common;
using H.Games.BBQCoaster.Scripts.Maths;
using H.Games.BBQCoaster.Scripts.Paths.Data.Parts;
using UnityEngine;

namespace H.Games.BBQCoaster.Scripts.Configs.Gameplay.Paths.Segments
{
    [CreateAssetMenu(menuName = "Dorrania/Config/Gameplay/Paths/Segments/SlopeConfig")]
    public class SlopeConfig : BaseConfig
    {
        #region Fields
        [Header("Part Settings")]
        [SerializeField] private FloatRange length;
        [SerializeField] private FloatRange height;
        [SerializeField] private FloatRange stiffness;
        #endregion

        #region Methods
        public SlopeData GetRandom()
        {
            return new SlopeData
            {
                Length = length.GetRandom(),
                Height = height.GetRandom(),
                Stiffness = stiffness.GetRandom()
            };
        }
        #endregion
    }
}
