/*
 * Holds a package of levels and its saved record. ClearCount counts the cleared levels, and
 * Root.StarCount adds these counts up as stars. SaveContext stores the record under "record/" plus
 * the name, the same key that LoadContext reads.
 */
namespace Data
{
	public class Package
	{
		public string name;
		public string display;
		public string desc;
		public string iap;
		public string unLockCondition;
		public string unLockTarget;
		public Level[] levels;
		public PackageRecord record;

		public int ClearCount()
		{
			int count = 0;
			foreach (Level level in levels)
				if (level.record.isClear)
					count++;
			return count;
		}

		public void SaveContext()
		{
			Record.Save("record/" + name, record);
		}
	}

	public class PackageRecord
	{
		public bool isLocked;
		public bool isNewUnlock;
		public bool isUnlockAnimation;
		public bool isClear;
		public bool isClearAnimation;
		public int page;
	}
}
