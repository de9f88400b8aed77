/*
 * Integer range whose random pick excludes Max; if Min equals Max, it returns Min.
 */
namespace H.Games.BBQCoaster.Scripts.Utilities.MinMax
{
    [System.Serializable]
    public class MinMaxInt : MinMaxRange<int>
    {
        public int GetRandom()
        {
            return UnityEngine.Random.Range(Min, Max);
        }
    }
}
