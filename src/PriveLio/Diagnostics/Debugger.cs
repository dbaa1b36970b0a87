/*
 * Thin console wrappers: Assert logs an error only when its condition is false; Log logs plainly.
 */
using UnityEngine;

namespace PriveLio.Diagnostics
{
	public static class Debugger
	{
		public static void Assert(bool condition, string message = null)
		{
			if (!condition)
				Debug.LogError("Assert failed: " + message);
		}

		public static void Log(string message)
		{
			Debug.Log(message);
		}
	}
}
