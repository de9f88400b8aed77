namespace H.Games.BBQCoaster.Scripts.Gameplay.Common
{
	/// <summary>
	/// Put back to its starting state when a run starts or continues.
	/// </summary>
	public interface IResettable
	{
		void Reset();
	}
}
