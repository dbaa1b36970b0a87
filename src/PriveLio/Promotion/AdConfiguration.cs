namespace PriveLio.Promotion
{
	/// <summary>
	/// Read from data/AdConfiguration.json; intervalSec[0] is the least time between two ads.
	/// </summary>
	public class AdConfiguration
	{
		public int[] intervalSec;
		public Zone[] zone;
	}
}
