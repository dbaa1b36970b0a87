/*
 * Holds the quick-start package and level choice, saved as JSON under "options".
 */
namespace Data
{
	public class Options
	{
		public OptionsRecord record = new OptionsRecord();

		public void SaveContext()
		{
			Record.Save("options", record);
		}
	}

	public class OptionsRecord
	{
		public string quickPackageName;
		public int quickLevelIndex;
	}
}
