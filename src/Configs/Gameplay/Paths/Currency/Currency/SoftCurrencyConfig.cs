/*
 * Builds soft currency placement data for path parts: a shared probability plus the position list
 * of one preset picked at random on each call.
 */
using H.Games.BBQCoaster.Scripts.Configs.Common;
using H.Games.BBQCoaster.Scripts.Gameplay.Currencies;
using H.Games.BBQCoaster.Scripts.Configs.Gameplay.Paths.Probability;
using UnityEngine;

namespace H.Games.BBQCoaster.Scripts.Configs.Gameplay.Paths.Currency.Currency
{
    [CreateAssetMenu(menuName = "Dorrania/Config/Gameplay/Paths/Currency/SoftCurrencyConfig")]
    public class SoftCurrencyConfig : BaseConfig
    {
        public ProbabilityConfig Probability;

        public SoftCurrencyPresetConfig[] Presets;

        public SoftCurrencyData GetRandom()
        {
            return new SoftCurrencyData
            {
                Probability = Probability.Probability,
                Positions = Presets[Random.Range(0, Presets.Length)].Positions
            };
        }
    }
}
