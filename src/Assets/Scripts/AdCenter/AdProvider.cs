namespace PELTARO
{
	/// <summary>One ad network as AdManager drives it; what it shows comes from its IAdProvider* interfaces.</summary>
	public abstract class AdProvider
	{
		public abstract string ProviderName { get; }

		public abstract void Init();
	}
}
