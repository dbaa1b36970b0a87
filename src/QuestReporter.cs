using System.Linq;

/// <summary>
/// Advances the quests of each type. A quest reaching its count is marked clear, saved, announced
/// by QuestNoticeOverlay and reported through onChangeQuest; cleared quests stay as they are.
/// </summary>
public static class QuestReporter
{
	public static System.Action onChangeQuest;

	public static void Move()
	{
		Report("Move", quest => quest.record.progress + 1);
	}

	public static void Clear()
	{
		Report("Clear", quest => quest.record.progress + 1);
	}

	public static void Tutorial()
	{
		Report("Tutorial", quest => quest.record.progress + 1);
	}

	// A clear within the limit (seconds) counts one.
	public static void Time()
	{
		var record = DataContainer<Data.Root>.Data.currentLevel.record;
		Report("Time", quest => quest.record.progress + (record.playTime <= quest.limit ? 1 : 0));
	}

	// A clear within the limit (moves) counts one.
	public static void Turn()
	{
		var record = DataContainer<Data.Root>.Data.currentLevel.record;
		Report("Turn", quest => quest.record.progress + (record.moveCount <= quest.limit ? 1 : 0));
	}

	public static void PackageClear()
	{
		Report("PackageClear", quest =>
		{
			if (quest.package == null)
				return quest.record.progress + 1;
			var package = DataContainer<Data.Root>.Data.packages.FirstOrDefault(item => item.name == quest.package);
			return package != null && package.record.isClear ? quest.count : quest.record.progress;
		});
	}

	public static void Crown()
	{
		Report("Crown", quest => DataContainer<Data.Root>.Data.packages.Count(item => item.record.isClear));
	}

	public static string QuestSuccessRate(Data.Quest quest)
	{
		return string.Format("{0}/{1}", System.Math.Min(quest.record.progress, quest.count), quest.count);
	}

	static void Report(string type, System.Func<Data.Quest, int> progress)
	{
		foreach (var quest in DataContainer<Data.Root>.Data.quests)
		{
			if (quest.type != type || quest.record.isClear)
				continue;
			int value = System.Math.Min(progress(quest), quest.count);
			if (value == quest.record.progress)
				continue;
			quest.record.progress = value;
			quest.record.isClear = value >= quest.count;
			quest.SaveContext();
			if (quest.record.isClear)
			{
				OverlayQue.Add("QuestNoticeOverlay", quest);
				if (onChangeQuest != null)
					onChangeQuest();
			}
		}
	}
}
