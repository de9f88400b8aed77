/*
 * Holds one set of soft currency positions; SoftCurrencyConfig picks one such preset at random per
 * request.
 */
using H.Games.BBQCoaster.Scripts.Configs.Common;
using UnityEngine;

namespace H.Games.BBQCoaster.Scripts.Configs.Gameplay.Paths.Currency.Currency
{
    [CreateAssetMenu(menuName = "Dorrania/Config/Gameplay/Paths/Currency/SoftCurrencyPresetConfig")]
    public class SoftCurrencyPresetConfig : BaseConfig
    {
        public Vector3[] Positions;
    }
}
