using UnityEngine;

namespace CalsaLio.Strange
{
    /// <summary>
    /// Shows a countdown; LettersButton only shows and hides it.
    /// </summary>
    public class TimerField : MonoBehaviour
    {
    }
}
