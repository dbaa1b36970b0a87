/*
 * Holds a quest from the data file and its saved progress. SaveContext stores the record as JSON
 * under "quest/" plus the title, the key Root.LoadContext reads back.
 */
namespace Data
{
	public class Quest
	{
		public string title;
		public string desc;
		public string completemessage;
		public string action;
		public string reward;
		public int rewardCount;
		public string type;
		public int count;
		public int limit;
		public string package;
		public QuestRecord record;

		public void SaveContext()
		{
			Record.Save("quest/" + title, record);
		}
	}

	public class QuestRecord
	{
		public bool isClear;
		public bool isRecive;
		public bool isClearAnimation;
		public int progress;
	}
}
