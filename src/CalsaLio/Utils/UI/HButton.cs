using UnityEngine.UI;

namespace CalsaLio.Utils.UI
{
    public class HButton : Button
    {
    }
}
