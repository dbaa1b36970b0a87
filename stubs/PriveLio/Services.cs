// Stand-ins for PriveLio's sign-in (over UnityEngine.Social), DWATT analytics (logged) and the helpers only Context names.
using System;
using UnityEngine;

namespace PriveLio
{
	public class SocialPlatformContext
	{
		public void Authenticate(Action<bool> callback)
		{
			Social.localUser.Authenticate(callback);
		}

		public void UnAuthenticate()
		{
			Social.SignOut();
		}

		public void ShowLeaderboardUI()
		{
			Social.ShowLeaderboardUI();
		}

		public void ShowAchievementsUI()
		{
			Social.ShowAchievementsUI();
		}
	}

	public class DWATTHelper
	{
		public static void logEvent(string eventName, params string[] args)
		{
			Debug.Log("DWATT " + eventName + " " + string.Join(" ", args));
		}

		public static void startStageEvent(string stage)
		{
			Debug.Log("DWATT startStageEvent " + stage);
		}

		public static void endStageEvent(bool clear, int result)
		{
			Debug.Log("DWATT endStageEvent " + clear + " " + result);
		}
	}

	public static class DWATTLight
	{
		public static void logEvent(string eventName, string value, string type)
		{
			Debug.Log("DWATT " + eventName + " " + value + " " + type);
		}
	}

	public class FlurryHelper
	{
	}

	public class MATHelper
	{
	}

	public class KochavaManager
	{
	}

	public class RemoteNotification
	{
	}

	public class FacebookContext
	{
	}

	public class PlatformContext
	{
	}
}
