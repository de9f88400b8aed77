/*
 * Asset holding the three part-config arrays that PartProvider draws from; array order sets the
 * weighted walk order, and stored test parts index into them.
 */
using H.Games.BBQCoaster.Scripts.Configs.Gameplay.Paths.Parts;
using UnityEngine;

namespace H.Games.BBQCoaster.Scripts.Paths
{
    [CreateAssetMenu(menuName = "Dorrania/Config/Gameplay/Paths/PartsConfig")]
    public class PartsConfig : ScriptableObject
    {
        public HillConfig[] hills;
        public LoopConfig[] loops;
        public JumpingRampConfig[] jumpingRamps;
    }
}
