/*
 * Base for config assets that can be overwritten in place from a JSON string; null or empty input
 * leaves the asset unchanged and logs nothing.
 */
using UnityEngine;

namespace H.Games.BBQCoaster.Scripts.Configs.Common
{
    public class BaseConfig : ScriptableObject
    {
        public void ApplyJson(string json)
        {
            if (string.IsNullOrEmpty(json))
                return;

            JsonUtility.FromJsonOverwrite(json, this);

            Debug.LogFormat("[Config] Json applied to config successfully.");
        }
    }
}
