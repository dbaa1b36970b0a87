/*
 * Holds a level's layout from the data file and its saved record. SaveContext stores the record
 * under the key that Root.LoadContext assigns, "record/<package>/<num>".
 */
namespace Data
{
	public class Level
	{
		public int num;
		public int width;
		public int height;
		public int blockcount;
		public byte[][] level;
		public byte[] index;
		public byte[] hinder;
		public LevelRecord record;

		internal string key;

		public void SaveContext()
		{
			Record.Save(key, record);
		}
	}

	public class LevelRecord
	{
		public bool isClear;
		public bool locked;
		public float playTime = 99999;
		public int moveCount = 99999;
	}
}
