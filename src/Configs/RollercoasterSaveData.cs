/*
 * Save asset holding the chosen skin ID, exposed as vanity selections keyed by category; only
 * "Skins" is filled, with a one-item list. A new dictionary and list are built on every call, so
 * changing the result does not touch the saved skin.
 */
using CalsaLio;
using System.Collections.Generic;
using UnityEngine;

namespace H.Games.BBQCoaster.Scripts.Configs
{
    [System.Serializable]
    [CreateAssetMenu(fileName = "RollercoasterGameSave.asset", menuName = "Dorrania/Save/RollercoasterGameSave")]
    public class RollercoasterSaveData : ScriptableObject
    {
        public const string Skins = "Skins";
        [SerializeField] private string skin = "Default";

        public string Skin { get { return skin; } set { skin = value; } }

		public Dictionary<string, List<string>> GetSelectedVanityItems()
		{
            return new Dictionary<string, List<string>>
            {
                { Skins, new List<string> { skin} },
            };
		}
    }
}
