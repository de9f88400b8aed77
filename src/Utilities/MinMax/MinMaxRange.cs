/*
 * Generic comparable range whose setters clamp, so Min stays at or below Max and Max stays at or
 * above Min. The constructors store their arguments without clamping. IsInRange counts both bounds
 * as inside.
 */
namespace H.Games.BBQCoaster.Scripts.Utilities.MinMax
{
    public class MinMaxRange<T> where T : System.IComparable
    {
        [UnityEngine.SerializeField] private T min;
        [UnityEngine.SerializeField] private T max;

        public MinMaxRange()
        {
            min = default(T);
            max = default(T);
        }

        public MinMaxRange(T min, T max)
        {
            this.min = min;
            this.max = max;
        }

        public T Min
        {
            get => min;
            // Example: with max 5, setting Min to 7 stores 5, while setting Min to 3 stores 3.
            set => min = value.CompareTo(max) > 0 ? max : value;
        }

        public T Max
        {
            get => max;
            set => max = value.CompareTo(min) < 0 ? min : value;
        }

        public bool IsInRange(T value)
        {
            return value.CompareTo(min) >= 0 && value.CompareTo(max) <= 0;
        }

        public bool IsLower(T value)
        {
            return value.CompareTo(min) < 0;
        }

        public bool IsHigher(T value)
        {
            return value.CompareTo(max) > 0;
        }
    }
}
