/*
 * Enumerations for item exchange kinds, line offset placement and price currencies.
 */
namespace PriveLio
{
	public enum ItemType
	{
		Coin2Item = 0,
		Action2Coin = 1,
		Cash2Coin = 2,
		Cash2Item = 3,
		Action2Item = 4,
	}

	public enum LineOffset
	{
		Centered = 0,
		Inner = 1,
		Outer = 2,
	}

	public enum PriceType
	{
		Coin = 0,
		Cash = 1,
		Action = 2,
	}
}
