/*
 * Serializable record of one track part: its kind (hill, loop or jumping ramp) and an index.
 */
using UnityEngine;

namespace H.Games.BBQCoaster.Scripts.Paths
{
    [System.Serializable]
    public class StoredPartData
    {
        public enum PartTypeEnum
        {
            Hill,
            Loop,
            JumpingRamp
        }

        public PartTypeEnum PartType;
        public int Index;
    }
}
