// The host: what Unity does for this game. Builds the scenes and prefabs (no Unity scene files here),
// ticks frames, and turns typed commands into touches, button messages, the back key and pause/resume.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;

public static class Host
{
	/// <summary>
	/// Every type in the assembly that holds Director; BuildPlay and RegisterPrefabs pick scene,
	/// popup, overlay and widget types from this list by interface, so a new handler type is picked
	/// up without being listed here.
	/// </summary>
	static readonly Type[] gameTypes = typeof(Director).Assembly.GetTypes();
	// The button messages the scenes send besides the OnClick ones (Unity keeps this wiring in its scene files).
	static readonly string[] buttons = { "OnClosePopup", "Close", "GotoQuest", "GotoPackage" };

	/// <summary>
	/// Both scene builders and the widget prefabs are registered after Engine.Reset and before
	/// "loading" is loaded, so the loader can find its builder. The engine then runs for 1.5
	/// seconds, so the loading scene's startup plays out before the first command.
	/// </summary>
	public static void Start(string dataPath = null)
	{
		Engine.Reset(dataPath);
		Engine.RegisterScene("loading", BuildLoading);
		Engine.RegisterScene("play", BuildPlay);
		RegisterPrefabs();
		Application.LoadLevel("loading");
		Engine.Run(1.5f);
	}

	/// <summary>
	/// Each camera under the object, inactive ones included, is set back to local z -10 and looks
	/// at content at z 0. Each child named "particle" gets a ParticleEmitter. The active state is
	/// applied only after this setup.
	/// </summary>
	static GameObject Make(Type type, string name, Transform parent, bool active)
	{
		var go = Engine.Placeholder(type, name);
		if (parent != null)
			go.transform.parent = parent;
		foreach (var c in go.GetComponentsInChildren<Camera>(true))
			c.transform.localPosition = new Vector3(0, 0, -10);
		foreach (var f in go.GetComponentsInChildren<Transform>(true).Where(t => t.name == "particle"))
			f.gameObject.AddComponent<ParticleEmitter>();
		go.SetActive(active);
		return go;
	}

	static void BuildLoading()
	{
		Make(typeof(LoadingHandler), "Loading", null, true);
	}

	static void BuildPlay()
	{
		// Each root is tagged with its own name, which is how Show finds it. Each root gets an
		// inactive object for every MonoBehaviour type that implements the matching interface,
		// named without "Handler". For example, LevelSceneHandler becomes "LevelScene", the name
		// that Scene.ChangeTo("LevelScene") asks for.
		foreach (var pair in new[] { ("_SceneRoot", typeof(IGameScene)), ("_PopupRoot", typeof(IPopupWnd)), ("_OverlayRoot", typeof(IUIOverlay)) })
		{
			var root = new GameObject(pair.Item1);
			root.tag = pair.Item1;
			foreach (var t in gameTypes.Where(t => pair.Item2.IsAssignableFrom(t) && typeof(MonoBehaviour).IsAssignableFrom(t)))
				Layout(Make(t, t.Name.Replace("Handler", string.Empty), root.transform, false));
		}
		// Director is made last, so the scene, popup and overlay roots already exist when its
		// Start shows PackageScene and queues popups.
		Make(typeof(InputManager), "InputManager", null, true);
		Make(typeof(Director), "Director", null, true);
	}

	// The few layouts the game's code looks into.
	static void Layout(GameObject go)
	{
		// Every popup gets a PopupAnimation if it has none, so it pops up each time it is enabled.
		if (go.GetComponent<IPopupWnd>() != null && go.GetComponent<PopupAnimation>() == null)
			go.AddComponent<PopupAnimation>();
		// The first camera found under the object, inactive ones included. It is given to puzzle
		// controllers and to the package scene's particle animation.
		var cam = go.GetComponentInChildren<Camera>(true);
		foreach (var ctrl in go.GetComponentsInChildren<PuzzleCtrl>(true))
		{
			// Each controller's own camera object is destroyed and replaced by the scene's camera.
			// The start point sits 3.5 below the origin for a TutorialCtrl and 4.5 below it for
			// any other PuzzleCtrl.
			UnityEngine.Object.Destroy(ctrl.viewCamera.gameObject);
			ctrl.viewCamera = cam;
			ctrl.initPoint.transform.localPosition = new Vector3(0, ctrl is TutorialCtrl ? -3.5f : -4.5f, 0);
		}
		var play = go.GetComponent<PlaySceneHandler>();
		if (play != null)
		{
			play.topDown.transform.localPosition = new Vector3(0, 5, 0);
			play.bottomUp.transform.localPosition = new Vector3(0, -1, 0);
		}
		var scene = go.GetComponent<PackageSceneHandler>();
		if (scene != null)
		{
			scene.packageRoot.transform.localPosition = new Vector3(0, 3.3f, 0);
			Make(typeof(QuestIconWidgetHandler), "QuestIcon", go.transform, true);
			Make(typeof(ParticleAnimation), "Particle", go.transform, true).GetComponent<ParticleAnimation>().cam = cam;
		}
		var levels = go.GetComponent<LevelSceneHandler>();
		if (levels != null)
			levels.levelRoot.transform.localPosition = new Vector3(0, 2.6f, 0);
		var quests = go.GetComponent<QuestPopupHandler>();
		if (quests != null)
			quests.questRoot.transform.localPosition = new Vector3(0, 4.8f, 0);
		var attend = go.GetComponent<AttendPopupHandler>();
		if (attend != null)
		{
			// There are seven day slots, one for each day of Director's seven-day attendance
			// window. Each slot gets a sprite and the child paths that the popup looks up, and
			// hint/icon gets its own sprite.
			attend.daily = new GameObject[7];
			for (int i = 0; i < 7; i++)
			{
				var day = Child(go.transform, "day" + i);
				day.AddComponent<tk2dSprite>();
				foreach (var n in new[] { "hover/img", "hint/icon", "hint/count/bg", "hint/count/text", "new", "text", "gift", "Dust" })
					Child(day.transform, n);
				day.transform.Find("hint/icon").gameObject.AddComponent<tk2dSprite>();
				attend.daily[i] = day;
			}
		}
	}

	/// <summary>
	/// Walks a slash path down from parent, reusing a child of each name or creating one with a
	/// MeshRenderer, and returns the last object. For example, "hint/icon" and then "hint/count/bg"
	/// share one "hint" object.
	/// </summary>
	static GameObject Child(Transform parent, string path)
	{
		foreach (var name in path.Split('/'))
		{
			var next = parent.Find(name);
			if (next == null)
			{
				next = new GameObject(name).transform;
				next.parent = parent;
				next.gameObject.AddComponent<MeshRenderer>();
			}
			parent = next;
		}
		return parent.gameObject;
	}

	static void RegisterPrefabs()
	{
		// Each widget type, plus HinderWidgetHandler, is built once, active and unparented. It is
		// registered under its full type name, for example "Widget/LevelWidgetHandler", while the
		// object itself is named without "Handler".
		foreach (var t in gameTypes.Where(t => typeof(IWidget).IsAssignableFrom(t) && typeof(MonoBehaviour).IsAssignableFrom(t)).Append(typeof(HinderWidgetHandler)))
		{
			var go = Make(t, t.Name.Replace("Handler", string.Empty), null, true);
			var box = go.GetComponent<BoxWidgetHandler>();
			if (box != null)
			{
				// DestroyImmediate removes the sprite and collider children at once, before the
				// object is registered. Their roles move onto the widget's own object, with a 1 by
				// 1 by 0.2 collider.
				UnityEngine.Object.DestroyImmediate(box.sprite.gameObject);
				UnityEngine.Object.DestroyImmediate(box.collider.gameObject);
				box.sprite = go.AddComponent<tk2dSprite>();
				box.collider = go.AddComponent<BoxCollider>();
				box.collider.size = new Vector3(1, 1, 0.2f);
			}
			var package = go.GetComponent<PackageWidgetHandler>();
			if (package != null)
				package.starCount.transform.parent = package.iapLock.transform;
			Engine.RegisterAsset("Widget/" + t.Name, go);
		}
		// The particle block asset is a bare object with a sprite.
		var particle = new GameObject("particleblock");
		particle.AddComponent<tk2dSprite>();
		Engine.RegisterAsset("particle/particleblock", particle);
	}

	// One command a line; returns false when the game has quit.
	public static bool Do(string line)
	{
		// Empty entries are dropped, so repeated spaces do no harm, and a blank line returns true
		// without ticking.
		var a = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
		if (a.Length == 0)
			return true;
		// Parses argument i with the invariant culture, so "1.5" reads the same in any locale. A
		// missing or malformed argument throws.
		float F(int i) => float.Parse(a[i], CultureInfo.InvariantCulture);
		switch (a[0])
		{
			case "tap":
				// A tap is a press, one 1/30 s frame, a release at the same point, and half a
				// second for the game to react.
				Engine.MouseDown(new Vector3(F(1), F(2), 0));
				Engine.Tick(1 / 30f);
				Engine.MouseUp(new Vector3(F(1), F(2), 0));
				Engine.Run(0.5f);
				break;
			case "drag":
				Drag(new Vector3(F(1), F(2), 0), new Vector3(F(3), F(4), 0));
				break;
			case "press":
				// The path is a single word, so an object path with spaces cannot be pressed.
				Press(a[1], a[2]);
				Engine.Run(0.5f);
				break;
			case "back":
				Engine.KeyDown(KeyCode.Escape);
				Engine.Run(0.5f);
				break;
			case "pause":
				Engine.Pause(true);
				// Pause ticks only one frame, while resume runs half a second.
				Engine.Tick(1 / 30f);
				break;
			case "resume":
				Engine.Pause(false);
				Engine.Run(0.5f);
				break;
			case "wait":
				Engine.Run(F(1));
				break;
			case "show":
				Show();
				break;
			default:
				Console.WriteLine("commands: tap x y | drag x1 y1 x2 y2 | press <object path> <method> | back | pause | resume | wait <seconds> | show | quit");
				break;
		}
		// Returns false once the engine reports that the game asked to quit.
		return !Engine.QuitRequested;
	}

	public static void Drag(Vector3 from, Vector3 to)
	{
		// Presses at from, then makes five moves at 1/5 through 5/5 of the way, each followed by a
		// frame, and releases at to. For example, a drag from (0,0) to (100,50) moves through
		// (20,10), (40,20) and so on up to (100,50).
		Engine.MouseDown(from);
		Engine.Tick(1 / 30f);
		for (int i = 1; i <= 5; i++)
		{
			Engine.MouseMove(Vector3.Lerp(from, to, i / 5f));
			Engine.Tick(1 / 30f);
		}
		Engine.MouseUp(to);
		Engine.Run(0.5f);
	}

	public static void Press(string path, string method)
	{
		// GameObject.Find only finds active objects.
		var go = GameObject.Find(path);
		if (go == null)
		{
			Console.WriteLine("no active object " + path);
			return;
		}
		// A missing method only prints a warning; the message is still sent, and
		// DontRequireReceiver keeps it from raising an error.
		if (!go.GetComponents<MonoBehaviour>().Any(m => m.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).Any(x => x.Name == method)))
			Console.WriteLine("no method " + method + " on " + path);
		// Button methods take a tk2dUIItem, so one is reused if present and added otherwise.
		var item = go.GetComponent<tk2dUIItem>() ?? go.AddComponent<tk2dUIItem>();
		go.SendMessage(method, item, SendMessageOptions.DontRequireReceiver);
	}

	static void Show()
	{
		// Prints the current scene and every active popup and overlay. For each of them it then
		// prints texts, sprites, buttons, shown marks, board cells, pieces and hints.
		Console.WriteLine("scene: " + Scene.CurrentSceneName());
		var shown = new List<GameObject>();
		if (Scene.CurrentScene() != null)
			shown.Add(Scene.CurrentScene());
		foreach (var tag in new[] { "_PopupRoot", "_OverlayRoot" })
		{
			var root = GameObject.FindWithTag(tag).transform;
			for (int i = 0; i < root.childCount; i++)
				if (root.GetChild(i).gameObject.activeSelf)
				{
					Console.WriteLine((tag == "_PopupRoot" ? "popup: " : "overlay: ") + root.GetChild(i).name);
					shown.Add(root.GetChild(i).gameObject);
				}
		}
		foreach (var go in shown)
		{
			var cam = go.GetComponentInChildren<Camera>();
			foreach (var t in go.GetComponentsInChildren<tk2dTextMesh>())
				Console.WriteLine("  text " + Path(t.transform) + " = \"" + t.text.Replace("\n", "\\n") + "\"");
			// Sprites inside a ParticleAnimation are collected first so that they can be left out
			// of the sprite list. Sprites directly under a BoxRootWidgetHandler are left out too,
			// because pieces are listed on their own.
			var particles = go.GetComponentsInChildren<ParticleAnimation>().SelectMany(p => p.GetComponentsInChildren<tk2dSprite>()).ToList();
			foreach (var s in go.GetComponentsInChildren<tk2dSprite>())
				if (!particles.Contains(s) && !(s.transform.parent != null && s.transform.parent.GetComponent<BoxRootWidgetHandler>() != null))
					Console.WriteLine("  sprite " + Path(s.transform) + " = " + s.spriteName);
			// Buttons (with their screen position inside the scene or popup) and the marks a widget shows.
			foreach (var m in go.GetComponentsInChildren<MonoBehaviour>())
			{
				// DeclaredOnly lists only each type's own methods. A method qualifies when every
				// parameter is a tk2dUIItem, so a parameterless OnClick method qualifies too. A
				// position is given only for children, because the root's own methods are pressed
				// on the scene or popup itself.
				foreach (var x in m.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if ((x.Name.StartsWith("OnClick") || buttons.Contains(x.Name)) && x.GetParameters().All(p => p.ParameterType == typeof(tk2dUIItem)))
						Console.WriteLine("  press " + Path(m.transform) + " " + x.Name + (m.gameObject == go ? "" : " (at " + Screen(cam, m.transform.position) + ")"));
				// Marks are the active public GameObject fields of widgets and popups, leaving out
				// the box and board types.
				if ((m is IWidget || m is IPopupWnd) && !(m is BoxWidgetHandler || m is BoxRootWidgetHandler || m is BoardWidgetHandler))
					foreach (var f in m.GetType().GetFields().Where(f => f.FieldType == typeof(GameObject)))
						if (f.GetValue(m) is GameObject mark && mark.activeSelf)
							Console.WriteLine("  shown " + Path(mark.transform));
			}
			foreach (var ctrl in go.GetComponentsInChildren<PuzzleCtrl>())
			{
				// Every descendant named "board" is printed as a cell position.
				foreach (var t in ctrl.GetComponentsInChildren<Transform>().Where(t => t.name == "board"))
					Console.WriteLine("  cell at " + Screen(cam, t.position));
				foreach (var root in ctrl.GetComponentsInChildren<BoxRootWidgetHandler>().Where(r => r.name.StartsWith("boxRoot")))
				{
					// d is the screen offset from a cell to the release point. Releasing at that
					// cell plus d puts the piece's first cell on it.
					var d = cam.WorldToScreenPoint(ReleaseAt(root, Vector3.zero)) - cam.WorldToScreenPoint(Vector3.zero);
					Console.WriteLine("  piece " + root.name + " (" + root.boxWidgets.Count + " cells) at " + string.Join(" ", root.boxWidgets.Select(b => Screen(cam, b.transform.position)))
						+ string.Format(CultureInfo.InvariantCulture, "; release at a cell + ({0:F0} {1:F0}) to put its first cell there", d.x, d.y));
				}
				// Hint pieces are the roots named "boxHintRoot", listed with their cell positions.
				foreach (var root in ctrl.GetComponentsInChildren<BoxRootWidgetHandler>().Where(r => r.name.StartsWith("boxHintRoot")))
					Console.WriteLine("  hint " + root.name + " at " + string.Join(" ", root.boxWidgets.Select(b => Screen(cam, b.transform.position))));
			}
		}
	}

	// Where to release a piece so its first cell lands on the world point `cell`: held, a piece is at board scale
	// with its bounds centred on the finger in x and their bottom 1 above it (PuzzleCtrl.OnMouseDown).
	public static Vector3 ReleaseAt(BoxRootWidgetHandler root, Vector3 cell)
	{
		// Needs at least one box widget. For example, take cells at local (0,0) and (1.78,0), a
		// cell scale of 1 and a parent scale of 0.5. Then s is 0.5 and half is 0.5, so the x
		// offset is 0.5*(0+1.78)/2 = 0.445 and the y offset is 0.5*(0-0.5)-1 = -1.25.
		var local = root.boxWidgets.Select(b => b.transform.localPosition).ToList();
		float s = root.transform.parent.lossyScale.x, half = root.boxWidgets[0].transform.localScale.x / 2;
		return cell + new Vector3(s * (local.Min(v => v.x) + local.Max(v => v.x)) / 2, s * (local.Min(v => v.y) - half) - 1, 0);
	}

	static string Screen(Camera cam, Vector3 world)
	{
		// Gives screen pixels rounded to whole numbers as "x y", the form that tap and drag take.
		var p = cam.WorldToScreenPoint(world);
		return string.Format(CultureInfo.InvariantCulture, "{0:F0} {1:F0}", p.x, p.y);
	}

	static string Path(Transform t)
	{
		// Joins names from the top object down with "/", for example
		// "_PopupRoot/AttendPopup/day0". GameObject.Find accepts such a path, so it can be used
		// with press.
		return t.parent == null ? t.name : Path(t.parent) + "/" + t.name;
	}
}
