using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Sends the star count to the leaderboard and every cleared quest and package as an achievement,
/// then calls back once every report has answered.
/// </summary>
public static class AchievementReporter
{
	public const string leaderboardID = "leaderboard_stars";

	public static void SyncSocial(System.Action callback)
	{
		var root = DataContainer<Data.Root>.Data;
		var achievements = new List<string>();
		foreach (var quest in root.quests)
			if (quest.record.isClear)
				achievements.Add("quest_" + quest.title);
		foreach (var package in root.packages)
			if (package.record.isClear)
				achievements.Add("package_" + package.name);

		int waiting = achievements.Count + 1;
		System.Action<bool> answered = success =>
		{
			if (--waiting == 0 && callback != null)
				callback();
		};
		Social.ReportScore(root.StarCount(), leaderboardID, answered);
		foreach (var id in achievements)
			Social.ReportProgress(id, 100.0, answered);
	}
}
