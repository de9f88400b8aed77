/*
 * Turns this object around the z axis each frame so that its local x axis points at the target.
 */
using UnityEngine;

namespace H.Games.BBQCoaster.Scripts.Gameplay.Player
{
    public class RotationFollower : MonoBehaviour
    {
        [SerializeField]
        private Transform target;

        void Update () {
            var heading = target.position-transform.position;
            // Atan2 gives the heading in radians from -π to π. A target up and to the right at
            // (1,1) gives π/4, which is 45°.
            var radianAngle = Mathf.Atan2(heading.y, heading.x);
            transform.rotation = Quaternion.Euler(0f, 0f, radianAngle*Mathf.Rad2Deg);
        }
    }
}
