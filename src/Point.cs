/// <summary>
/// A hex cell (column x, row y) compared by value.
/// </summary>
public class Point
{
	public int x;
	public int y;

	public Point(int _x, int _y)
	{
		x = _x;
		y = _y;
	}

	public Point(Point point) : this(point.x, point.y)
	{
	}

	public static bool operator ==(Point a, Point b)
	{
		if (ReferenceEquals(a, b))
			return true;
		if (ReferenceEquals(a, null) || ReferenceEquals(b, null))
			return false;
		return a.x == b.x && a.y == b.y;
	}

	public static bool operator !=(Point a, Point b)
	{
		return !(a == b);
	}

	public override bool Equals(object obj)
	{
		return this == obj as Point;
	}

	public override int GetHashCode()
	{
		return x * 397 ^ y;
	}
}

/// <summary>
/// One cell of the board or tray; index is the rootIndex of the piece on it, -1 when free.
/// </summary>
public class BoardInfo
{
	public Point point;
	public int index;
}

public interface IWidget
{
}
