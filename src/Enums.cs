/// <summary>
/// Game-wide enumerations for movement directions, purchase engagement types, locales, messenger
/// listener modes, page icon alignment, recycle states and stretch sides.
/// </summary>
public enum DIRECTION
{
	NONE = 0,
	UP = 1,
	DOWN = 2,
	LEFT = 3,
	RIGHT = 4,
	RANDOM = 5,
}

public enum IAPEngagementType
{
	NONE = 0,
	OVERLAY = 1,
	END_CARD = 2,
	AUTOMATIC = 3,
}

public enum LocaleType
{
	EN = 0,
	SE = 1,
	DK = 2,
	NO = 3,
	DE = 4,
	/// <summary>
	/// Its value, 5, equals the number of locale entries declared before it.
	/// </summary>
	MAX_LOCALE = 5,
}

public enum MessengerMode
{
	DONT_REQUIRE_LISTENER = 0,
	REQUIRE_LISTENER = 1,
}

public enum PAGE_ICON_ALIGN
{
	DISABLE = 0,
	TOP = 1,
	BOTTOM = 2,
}

public enum RECYCLE_STATE
{
	ABANDONED = 0,
	PREPARED = 1,
	OCCUPIED = 2,
}

public enum STRETCH_SIDE
{
	VIRTICAL = 0,
	HORIZONTAL = 1,
	BOTH = 2,
}
