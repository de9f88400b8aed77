namespace H.Games.BBQCoaster.Scripts.Paths
{
    public interface IActivable
    {
        void Activate();
    }
}
