using UnityEngine.UI;

namespace CalsaLio.Development.Implementation.ConfigTabs
{
    public class UITextsPool : InstancePool<Text>
    {
    }
}
