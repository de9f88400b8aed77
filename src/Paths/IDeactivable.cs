namespace H.Games.BBQCoaster.Scripts.Paths
{
    public interface IDeactivable
    {
        void Deactivate();
    }
}
