/*
 * Static registry holding one shared reference each to the platform, social, analytics,
 * attribution, notification and ad helpers. Each field stays null until something assigns it.
 */
using UnityEngine;


namespace PriveLio
{
	public static class Context
	{
		public static PlatformContext BMPlatform;
        public static FacebookContext Facebook;
        public static UncleBillContext UncleBill;
		public static SocialPlatformContext SocialPlatformBase;
        public static FlurryHelper Flurry;
		public static RemoteNotification RemoteNotification;
        public static DWATTHelper DWATT;
		public static MATHelper MAT;
        public static AdManager BADManager;
		public static KochavaManager KochavaHelper;
	}
}
