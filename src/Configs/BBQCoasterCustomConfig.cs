/*
 * Game-specific tuning values loaded as an AbstractConfig asset; ContinueController reads
 * NumOfContinueTrolleys from it to decide how many trolleys stay active after a continue.
 */
using H.Games.BBQCoaster.Scripts.Maths;
using CalsaLio.Config;
using UnityEngine;

namespace H.Games.BBQCoaster.Scripts.Configs
{
    [System.Serializable]
    [CreateAssetMenu(fileName = "BBQCoasterCustomConfig.asset", menuName = "Dorrania/Config/BBQCoasterCustomConfig")]
    public class BBQCoasterCustomConfig : AbstractConfig
    {
        public float TimeScaleContinueRatio;
        public int NumOfContinueTrolleys;
        public ExtendedFloatRange TimeScale;
        public ExtendedFloatRange CrashAngleToDamage;
        public ExtendedFloatRange CrashVelocityToDamage;
    }
}
