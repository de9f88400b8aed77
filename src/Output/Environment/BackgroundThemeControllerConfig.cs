/*
 * Asset holding the background swap's distance and timing values, plus groups of integers from
 * which one can be drawn at random.
 */
using System;
using UnityEngine;

namespace H.Games.BBQCoaster.Scripts.Output.Environment
{
    [CreateAssetMenu(menuName = "Dorrania/Output/Background Theme Controller Config")]
    public class BackgroundThemeControllerConfig : ScriptableObject
    {
        #region Public Variables

        public IntGroup[] AllowedIndices;

        public float ReplaceOffset;

        public float ReplaceInterval;
        
        #endregion

        #region Public methods

        /// <summary>
        /// Integer Random.Range excludes its upper bound, so every element of the group is equally
        /// likely. An empty group returns -1.
        /// </summary>
        public int GetRandom(int groupIndex)
        {
            IntGroup group = AllowedIndices[groupIndex];
            if (group.Values.Length > 0)
            {
                int index = UnityEngine.Random.Range(0, group.Values.Length);
                return group.Values[index];
            }

            return -1;
        }

        #endregion
    }

    [Serializable]
    public class IntGroup
    {
        #region Public Variables

        public int[] Values;

        #endregion
    }
}
