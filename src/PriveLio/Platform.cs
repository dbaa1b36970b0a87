/*
 * Invokes an optional callback, with or without one argument, and does nothing when it is null.
 */
using System;

namespace PriveLio
{
	public static class Platform
	{
		public static void SafeCallback(Action callback)
		{
			if (callback != null)
				callback();
		}

		public static void SafeCallback<T>(Action<T> callback, T arg)
		{
			if (callback != null)
				callback(arg);
		}
	}
}
