using UnityEngine;

namespace DeviseDisplay
{
    /// <summary>
    /// It's calculates using device's Density. Should be used to scale UI elements, their positions and to prepare values in pixels
    /// </summary>
    public class DeviceDisplay : MonoBehaviour
    {
        /// <summary>
        /// Resolution scale factor
        /// </summary>
        public static float ScaleFactor
        {
            get
            {
                // Read from DisplayMetricsAndroid.Density on every access; nothing is cached.
                return DisplayMetricsAndroid.Density;
            }
        }
    }
}
