/*
 * Spawn spacing rules shared by the path parts of one group: PartConfig reads Interval and
 * MaxCount to limit runs of same-group parts, and reads group directly.
 */
using H.Games.BBQCoaster.Scripts.Configs.Common;
using UnityEngine;

namespace H.Games.BBQCoaster.Scripts.Configs.Gameplay.Paths.Groups
{
    [CreateAssetMenu(menuName = "Dorrania/Config/Gameplay/Paths/Groups/GroupConfig")]
    public class GroupConfig : BaseConfig
    {
        [SerializeField] internal int group;
        [SerializeField] private int interval;
        [SerializeField] private int maxCount;

        public int Group => group;
        public int Interval => interval;
        public int MaxCount => maxCount;
    }
}
