/*
 * A named item paired with a count, as Wallet builds for its change reports.
 */
namespace PriveLio
{
	public class InventoryItem
	{
		public string name;
		public int count;

		public InventoryItem(string name, int count)
		{
			this.name = name;
			this.count = count;
		}
	}
}
