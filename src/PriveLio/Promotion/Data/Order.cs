namespace PriveLio.Promotion.Data
{
	/// <summary>
	/// One ad network a zone may show, with its app key and weight.
	/// </summary>
	public class Order
	{
		public string network;
		public string key;
		public float weight = 1;

		internal Interstitial interstitial;

		public bool IsLoaded()
		{
			return interstitial != null && interstitial.IsLoaded;
		}
	}
}
