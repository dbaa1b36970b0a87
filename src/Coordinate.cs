using UnityEngine;

/// <summary>
/// Board hex grid: cell index i is Point(i % width, i / width); columns sit sizeX apart around the
/// centre, rows sizeY apart upward, and odd columns half a row higher than even ones.
/// </summary>
public static class Coordinate
{
	public static float sizeX = 1.78f;
	public static float sizeY = 1.78f * 0.866f;
	public static int width = 1;
	public static int height = 1;

	public static Point IndexToPuzzle(int index)
	{
		return new Point(index % width, index / width);
	}

	public static int PuzzleToIndex(Point point)
	{
		return point.y * width + point.x;
	}

	public static Vector3 PuzzleToWorld(int x, int y)
	{
		return new Vector3((x - (width - 1) / 2f) * sizeX, (y + (x % 2 != 0 ? 0.5f : 0f)) * sizeY, 0);
	}

	public static Vector3 PuzzleToWorld(Point point)
	{
		return PuzzleToWorld(point.x, point.y);
	}

	// Nearest column first, then the nearest row of that column.
	public static Point WorldToPuzzle(Vector3 position)
	{
		int x = Round(position.x / sizeX + (width - 1) / 2f);
		int y = Round(position.y / sizeY - (x % 2 != 0 ? 0.5f : 0f));
		return new Point(x, y);
	}

	static int Round(float value)
	{
		return (int)System.Math.Floor(value + 0.5f);
	}
}

/// <summary>
/// The tray under the board: a fixed hex grid at tray scale, same parity rule as Coordinate, big
/// enough for every piece of a level with a free cell around each.
/// </summary>
public static class InitCoordinate
{
	public static float sizeX = 1.78f * 0.5f;
	public static int width = 8;
	public static int height = 10;

	// Rows keep the board's row-to-column ratio, so a piece scaled by sizeX / Coordinate.sizeX
	// lands exactly on tray cells.
	public static Vector3 PuzzleToWorld(int x, int y)
	{
		float sizeY = sizeX * Coordinate.sizeY / Coordinate.sizeX;
		return new Vector3((x - (width - 1) / 2f) * sizeX, (y + (x % 2 != 0 ? 0.5f : 0f)) * sizeY, 0);
	}
}
