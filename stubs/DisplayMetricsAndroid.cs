// Stand-in for the device's display metrics: the density follows the stand-in screen's dpi.
using UnityEngine;

public static class DisplayMetricsAndroid
{
    public static float Density => Screen.dpi / 160f;
}
