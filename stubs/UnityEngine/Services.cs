// Stand-in for UnityEngine: static services (Time, Debug, Input, Screen, PlayerPrefs, Application, Resources, Handheld, Social), yield instructions and attributes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace UnityEngine
{
	public static class Time
	{
		public static float deltaTime { get; internal set; }
		public static float time => (float)Engine.clock;
		public static float realtimeSinceStartup { get; internal set; }
		public static float timeScale { get; set; } = 1;
	}

	public static class Debug
	{
		public static void Log(object message) => Engine.Write(Text(message));
		public static void LogWarning(object message) => Engine.Write("Warning: " + Text(message));
		public static void LogError(object message) => Engine.Write("Error: " + Text(message));
		static string Text(object message) => message == null ? "Null" : message.ToString();
	}

	public enum KeyCode
	{
		None = 0,
		Escape = 27
	}

	public static class Input
	{
		internal static bool held, down, up;
		internal static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();
		public static Vector3 mousePosition { get; internal set; }
		/// <summary>
		/// Only button 0 is ever reported as pressed, whereas Unity also reports the right and
		/// middle buttons.
		/// </summary>
		public static bool GetMouseButton(int button) => button == 0 && held;
		public static bool GetMouseButtonDown(int button) => button == 0 && down;
		public static bool GetMouseButtonUp(int button) => button == 0 && up;
		public static bool GetKeyDown(KeyCode key) => keys.Contains(key);
	}

	public static class Screen
	{
		/// <summary>
		/// These are fixed, writable fields, unlike Unity's read-only properties, which report the
		/// actual display size.
		/// </summary>
		public static int width = 720, height = 1280;
	}

	public static class PlayerPrefs
	{
		static Dictionary<string, object> prefs;
		static Dictionary<string, object> Prefs => prefs ?? Load();
		static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");

		public static bool HasKey(string key) => Prefs.ContainsKey(key);
		public static string GetString(string key, string defaultValue = "") => Prefs.TryGetValue(key, out var v) && v is string s ? s : defaultValue;
		public static int GetInt(string key, int defaultValue = 0) => Prefs.TryGetValue(key, out var v) && v is int i ? i : defaultValue;
		public static void SetString(string key, string value) => Set(key, value);
		public static void SetInt(string key, int value) => Set(key, value);

		public static void Save()
		{
			Directory.CreateDirectory(Application.persistentDataPath);
			File.WriteAllText(FilePath, JsonSerializer.Serialize(Prefs, new JsonSerializerOptions { WriteIndented = true, Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping }));
		}

		/// <summary>
		/// Each set rewrites the whole file at once, whereas Unity keeps changes in memory until
		/// Save is called or the application quits.
		/// </summary>
		static void Set(string key, object value)
		{
			Prefs[key] = value;
			Save();
		}

		internal static Dictionary<string, object> Load()
		{
			prefs = new Dictionary<string, object>();
			if (File.Exists(FilePath))
				foreach (var pair in JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(FilePath)))
					prefs[pair.Key] = pair.Value.ValueKind == JsonValueKind.Number ? pair.Value.GetInt32() : (object)pair.Value.GetString();
			return prefs;
		}
	}

	public static class Application
	{
		static string path;
		public static string persistentDataPath => path ??= DefaultPath();
		public static void LoadLevel(string name) => Engine.Load(name);

		public static AsyncOperation LoadLevelAsync(string name)
		{
			var op = new AsyncOperation();
			Engine.LoadLevelAsync(name, op);
			return op;
		}

		public static void Quit()
		{
			Engine.QuitRequested = true;
			Debug.Log("Application.Quit");
		}

		internal static void SetDataPath(string dataPath) => path = dataPath ?? DefaultPath();

		static string DefaultPath()
		{
			var env = Environment.GetEnvironmentVariable("HEXBLOCK_DATA");
			return string.IsNullOrEmpty(env) ? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "HexBlock") : env;
		}
	}

	public static class Resources
	{
		public static Object Load(string path) => Load(path, typeof(Object));
		public static T Load<T>(string path) where T : Object => (T)Load(path, typeof(T));

		public static Object Load(string path, Type systemTypeInstance)
		{
			var type = systemTypeInstance;
			if (Engine.assets.TryGetValue(path, out var asset))
				return asset is GameObject g && typeof(Component).IsAssignableFrom(type) ? g.GetComponent(type) : type.IsInstanceOfType(asset) ? asset : null;
			var file = new[] { ".json", ".txt", ".bytes" }.Select(ext => Path.Combine(AppContext.BaseDirectory, "Resources", path + ext)).FirstOrDefault(File.Exists);
			if (file != null && type.IsAssignableFrom(typeof(TextAsset)))
				return new TextAsset(File.ReadAllText(file)) { name = Path.GetFileName(path) };
			// These three types come back as blank, named instances for any path, even one with no
			// asset behind it, where Unity returns null for a missing resource.
			if (type == typeof(AudioClip) || type == typeof(Texture) || type == typeof(Material))
			{
				var blank = (Object)Activator.CreateInstance(type);
				blank.name = Path.GetFileName(path);
				return blank;
			}
			return null;
		}
	}

	public static class Handheld
	{
		/// <summary>
		/// Does nothing here, whereas on mobile Unity shows the system's activity spinner.
		/// </summary>
		public static void StartActivityIndicator()
		{
		}
	}

	public class LocalUser
	{
		public bool authenticated { get; internal set; }

		public void Authenticate(Action<bool> callback)
		{
			authenticated |= Engine.SignInAvailable;
			callback?.Invoke(Engine.SignInAvailable);
		}
	}

	public static class Social
	{
		static readonly Dictionary<string, long> scores = new Dictionary<string, long>();
		static readonly Dictionary<string, double> progress = new Dictionary<string, double>();
		public static LocalUser localUser { get; } = new LocalUser();

		public static void ReportScore(long score, string board, Action<bool> callback)
		{
			if (localUser.authenticated)
				scores[board] = scores.TryGetValue(board, out var best) ? Math.Max(best, score) : score;
			callback?.Invoke(localUser.authenticated);
		}

		public static void ReportProgress(string achievementID, double progress, Action<bool> callback)
		{
			if (localUser.authenticated)
				Social.progress[achievementID] = Social.progress.TryGetValue(achievementID, out var best) ? Math.Max(best, progress) : progress;
			callback?.Invoke(localUser.authenticated);
		}

		public static void ShowLeaderboardUI() => Debug.Log("Leaderboard: " + string.Join(", ", scores.Select(p => p.Key + "=" + p.Value)));
		public static void ShowAchievementsUI() => Debug.Log("Achievements: " + string.Join(", ", progress.Select(p => p.Key + "=" + p.Value)));
		internal static void SignOut() => localUser.authenticated = false;

		internal static void Reset()
		{
			SignOut();
			scores.Clear();
			progress.Clear();
		}
	}

	public class YieldInstruction
	{
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;

		public WaitForSeconds(float seconds)
		{
			this.seconds = seconds;
		}
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal bool done;
		internal int frame;
		internal double until;
		internal YieldInstruction wait;
	}

	public sealed class AsyncOperation : YieldInstruction
	{
		public bool isDone { get; internal set; }
	}

	public enum SendMessageOptions
	{
		RequireReceiver,
		DontRequireReceiver
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute
	{
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class HideInInspector : Attribute
	{
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		public readonly Type type;

		public RequireComponent(Type type)
		{
			this.type = type;
		}
	}
}
