/*
 * Asset holding a test-mode flag and a list of stored parts, created from the editor's asset menu.
 */
using UnityEngine;

namespace H.Games.BBQCoaster.Scripts.Paths.Config.Testing
{
    [CreateAssetMenu(menuName = "Dorrania/Config/Gameplay/Paths/Testing/TestPartsConfig")]
    public class TestPartsConfig : ScriptableObject
    {
        public bool testMode;
        public StoredPartData[] parts;
    }
}
