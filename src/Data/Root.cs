/*
 * Root holds every package and quest plus the player data. LoadContext gives each of them its
 * saved record, or a default when none is stored. Record keeps each record as a JSON string in
 * PlayerPrefs, one key per record.
 */
using UnityEngine;
using JsonFx.Json;

namespace Data
{
	public class Root
	{
		public Package[] packages;
		public Quest[] quests;
		public UserData userdata = new UserData();
		public Options options = new Options();
		public TutorialData tutorialdata = new TutorialData();

		public Package currentPackage;
		public Level currentLevel;

		public int StarCount()
		{
			int count = 0;
			foreach (Package package in packages)
				count += package.ClearCount();
			return count;
		}

		public void LoadContext()
		{
			foreach (Package package in packages)
			{
				package.record = Record.Load("record/" + package.name, new PackageRecord { isLocked = package.unLockCondition != null || package.iap != null });
				foreach (Level level in package.levels)
				{
					level.key = "record/" + package.name + "/" + level.num;
					// Only the level numbered 0 starts unlocked.
					level.record = Record.Load(level.key, new LevelRecord { locked = level.num != 0 });
				}
			}
			foreach (Quest quest in quests)
				quest.record = Record.Load("quest/" + quest.title, new QuestRecord());
			userdata.record = Record.Load("userdata", new UserRecord());
			options.record = Record.Load("options", new OptionsRecord());
			tutorialdata.record = Record.Load("tutorialdata", new TutorialRecord());
		}
	}

	static class Record
	{
		public static T Load<T>(string key, T record)
		{
			// A stored record replaces the default object entirely; the default is returned only
			// when the key is absent.
			return PlayerPrefs.HasKey(key) ? JsonReader.Deserialize<T>(PlayerPrefs.GetString(key)) : record;
		}

		public static void Save(string key, object record)
		{
			PlayerPrefs.SetString(key, JsonWriter.Serialize(record));
			// Each save is flushed to storage at once.
			PlayerPrefs.Save();
		}
	}
}
