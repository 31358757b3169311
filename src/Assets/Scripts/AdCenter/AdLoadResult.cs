namespace PELTARO
{
	/// <summary>An offer wall has loaded (AdManager.EventWallLoaded); the game reads nothing from it.</summary>
	public class AdLoadResult
	{
	}
}
