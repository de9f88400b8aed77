/*
 * Float range whose random pick can include Max, since UnityEngine.Random.Range is inclusive for
 * floats.
 */
namespace H.Games.BBQCoaster.Scripts.Utilities.MinMax
{
    [System.Serializable]
    public class MinMaxFloat : MinMaxRange<float>
    {
        public float GetRandom()
        {
            return UnityEngine.Random.Range(Min, Max);
        }
    }
}
