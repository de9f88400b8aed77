/*
 * Wraps one ExtendedFloatRange as a shareable asset, evaluated by PartConfig and copied by
 * SoftCurrencyConfig.
 */
using H.Games.BBQCoaster.Scripts.Configs.Common;
using H.Games.BBQCoaster.Scripts.Maths;
using UnityEngine;

namespace H.Games.BBQCoaster.Scripts.Configs.Gameplay.Paths.Probability
{
    [CreateAssetMenu(menuName = "Dorrania/Config/Gameplay/Paths/Probability/ProbabilityConfig")]
    public class ProbabilityConfig : BaseConfig
    {
        public ExtendedFloatRange Probability;
    }
}
