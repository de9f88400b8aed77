// Stand-in for Cinemachine's virtual camera: a plain holder of the lens size that the game sets.
using UnityEngine;

namespace Cinemachine
{
    public class CinemachineVirtualCamera : MonoBehaviour
    {
        public LensSettings m_Lens = new LensSettings { OrthographicSize = 5f };
    }

    [System.Serializable]
    public class LensSettings
    {
        public float OrthographicSize;
    }
}
