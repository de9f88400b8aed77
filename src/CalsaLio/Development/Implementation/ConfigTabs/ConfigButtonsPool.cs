namespace CalsaLio.Development.Implementation.ConfigTabs
{
    public class ConfigButtonsPool : InstancePool<ConfigButton>
    {
    }
}
