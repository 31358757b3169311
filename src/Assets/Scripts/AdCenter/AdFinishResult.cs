namespace PELTARO
{
	/// <summary>How an ad ended: watched to the end or not, on which network, and for an offer wall the credits earned.</summary>
	public class AdFinishResult
	{
		public bool cSuccess;
		public string cName;
		public int cAmount;

		public AdFinishResult(bool success, string name)
		{
			cSuccess = success;
			cName = name;
		}
	}
}
