/*
 * Read-only facade over HApi exposing the active skin ID and the best score; both properties query
 * HApi on every access rather than caching.
 */
using CalsaLio.API;
using UnityEngine;

namespace H.Games.BBQCoaster.Scripts.Core
{
    public class GamestateController : MonoBehaviour
    {
        #region Methods
        public string Skin
        {
            get { return HApi.Economy.GetActiveCustomizationItemID("Skins"); }
        }

        public int BestScore
        {
            get { return HApi.Gameplay.GetBestScore(); }
        }
        #endregion
    }
}
