// Stand-in for UnityEngine: the engine loop the host drives (Engine: frames, lifecycle, coroutines, invokes, scenes, assets, placeholders).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		internal sealed class Invocation
		{
			internal MonoBehaviour owner;
			internal string method;
			internal double due;
			internal float rate;
			internal bool dead;
		}

		const BindingFlags All = BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		internal static readonly List<Invocation> invokes = new List<Invocation>();
		internal static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();
		static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		static readonly List<Object> doomed = new List<Object>();
		static readonly Queue<Action> input = new Queue<Action>();
		static readonly Dictionary<(Type, string, int, Type), MethodInfo> methods = new Dictionary<(Type, string, int, Type), MethodInfo>();
		static (string name, AsyncOperation op)? pending;
		internal static GameObject adding;
		internal static double clock;
		internal static int frame;

		public static List<string> Log = new List<string>();
		public static bool QuitRequested;
		public static bool SignInAvailable = true;

		public static void Tick(float seconds)
		{
			frame++;
			// Unlike Unity, deltaTime here is not capped by Time.maximumDeltaTime, so a long tick
			// passes whole to timers, invokes and coroutines.
			Time.deltaTime = seconds * Time.timeScale;
			clock += Time.deltaTime;
			// Real time here advances only by the seconds passed to Tick, not by the wall clock as
			// in Unity.
			Time.realtimeSinceStartup += seconds;
			// At most one queued input event is applied per tick, so a press and its release need
			// two ticks; Unity gathers all of a frame's input before that frame's Update.
			if (input.Count > 0)
				input.Dequeue()();
			foreach (var b in Behaviours())
				if (!b.started && b.enabledCalled && !b.destroyed)
				{
					b.started = true;
					Message(b, "Start");
				}
			// Only Start and Update are sent each tick; FixedUpdate, LateUpdate and OnGUI, which
			// Unity also calls, never run here.
			foreach (var b in Behaviours())
				if (b.started && b.enabledCalled && !b.destroyed)
					Message(b, "Update");
			foreach (var c in coroutines.ToArray())
				if (!c.done && (c.owner.destroyed || !c.owner.gameObject.activeInHierarchy))
					c.done = true;
				else if (!c.done && frame > c.frame && clock >= c.until - 1e-5 && (c.wait is Coroutine w ? w.done : !(c.wait is AsyncOperation op) || op.isDone))
					Step(c);
			coroutines.RemoveAll(c => c.done);
			foreach (var i in invokes.ToArray())
				if (!i.dead && clock >= i.due - 1e-5)
				{
					i.dead = i.owner.destroyed || i.rate <= 0;
					i.due += i.rate;
					if (i.owner.destroyed)
						continue;
					var m = Method(i.owner.GetType(), i.method, 0, null);
					if (m == null)
						Debug.LogError("Trying to Invoke method: " + i.owner.GetType().Name + "." + i.method + " couldn't be called.");
					else
						Invoke(i.owner, m, null);
				}
			invokes.RemoveAll(i => i.dead);
			Holoville.HOTween.HOTween.Update(Time.deltaTime);
			if (pending != null)
			{
				var (name, op) = pending.Value;
				pending = null;
				Load(name);
				op.isDone = true;
			}
			while (doomed.Count > 0)
			{
				var d = doomed.ToArray();
				doomed.Clear();
				foreach (var o in d)
					Kill(o);
			}
			Input.down = Input.up = false;
			Input.keys.Clear();
		}

		public static void Run(float seconds)
		{
			for (int i = (int)Math.Ceiling(seconds * 30 - 1e-3); i > 0; i--)
				Tick(1 / 30f);
		}

		public static void Pause(bool paused)
		{
			foreach (var b in Behaviours())
				if (b.enabledCalled && !b.destroyed)
					Message(b, "OnApplicationPause", paused);
		}

		public static void Reset(string dataPath = null)
		{
			foreach (var g in objects.Concat(assets.Values.OfType<GameObject>()).SelectMany(Tree).ToList())
			{
				g.destroyed = true;
				g.components.ForEach(c => c.destroyed = true);
			}
			objects.Clear();
			assets.Clear();
			scenes.Clear();
			coroutines.Clear();
			invokes.Clear();
			doomed.Clear();
			input.Clear();
			pending = null;
			Holoville.HOTween.HOTween.Reset();
			clock = frame = 0;
			Time.deltaTime = Time.realtimeSinceStartup = 0;
			Time.timeScale = 1;
			Input.mousePosition = Vector3.zero;
			Input.held = Input.down = Input.up = false;
			Input.keys.Clear();
			Log.Clear();
			Random.rng = new System.Random(0);
			QuitRequested = false;
			SignInAvailable = true;
			Social.Reset();
			Application.SetDataPath(dataPath);
			PlayerPrefs.Load();
		}

		public static GameObject Placeholder(Type type, string name)
		{
			var g = new GameObject(name) { active = false };
			Fill(g.AddComponent(type), 0);
			return g;
		}

		static void Fill(Component c, int depth)
		{
			if (depth >= 4)
				return;
			for (var t = c.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
				foreach (var f in t.GetFields(All))
				{
					var ft = f.FieldType;
					if (ft != typeof(GameObject) && (!typeof(Component).IsAssignableFrom(ft) || ft.IsAbstract || ft == typeof(Component) || ft == typeof(Behaviour) || ft == typeof(MonoBehaviour))
						|| !(f.IsPublic || f.IsDefined(typeof(SerializeField))) || f.IsDefined(typeof(NonSerializedAttribute)) || f.IsInitOnly || (Object)f.GetValue(c) != null)
						continue;
					var child = new GameObject(f.Name);
					child.transform.Attach(c.transform);
					if (ft == typeof(GameObject))
					{
						child.AddComponent<MeshRenderer>();
						f.SetValue(c, child);
						continue;
					}
					var added = child.GetComponent(ft) ?? child.AddComponent(ft);
					f.SetValue(c, added);
					Fill(added, depth + 1);
				}
		}

		public static void RegisterScene(string name, Action build) => scenes[name] = build;

		public static void RegisterAsset(string path, Object asset)
		{
			if (asset is GameObject g)
			{
				g.transform.Attach(null);
				foreach (var x in Tree(g))
					objects.Remove(x);
				g.asset = g.active = true;
			}
			assets[path] = asset;
		}

		public static void MouseDown(Vector3 screenPos) => input.Enqueue(() =>
		{
			Input.mousePosition = screenPos;
			Input.held = Input.down = true;
		});

		public static void MouseMove(Vector3 screenPos) => input.Enqueue(() => Input.mousePosition = screenPos);

		public static void MouseUp(Vector3 screenPos) => input.Enqueue(() =>
		{
			Input.mousePosition = screenPos;
			Input.held = false;
			Input.up = true;
		});

		public static void KeyDown(KeyCode key) => input.Enqueue(() => Input.keys.Add(key));

		internal static void Write(string line)
		{
			Log.Add(line);
			Console.WriteLine(line);
		}

		internal static void LoadLevelAsync(string name, AsyncOperation op) => pending = (name, op);

		internal static void Load(string name)
		{
			if (!scenes.TryGetValue(name, out var build))
			{
				Debug.LogError("Level '" + name + "' (-1) couldn't be loaded because it has not been added to the build settings.");
				return;
			}
			foreach (var g in objects.ToArray())
				if (g.transform.parent == null && !g.keep)
					Kill(g);
			build();
		}

		internal static IEnumerable<GameObject> Tree(GameObject g) => new[] { g }.Concat(g.transform.children.ToArray().SelectMany(c => Tree(c.gameObject)));

		static MonoBehaviour[] Behaviours() => objects.ToArray().SelectMany(g => g.components.OfType<MonoBehaviour>()).ToArray();

		internal static Component Make(GameObject g, Type type)
		{
			adding = g;
			try
			{
				var c = (Component)Activator.CreateInstance(type, true);
				g.components.Add(c);
				return c;
			}
			finally
			{
				adding = null;
			}
		}

		internal static MethodInfo Method(Type type, string name, int argc, object arg)
		{
			var key = (type, name, argc, arg?.GetType());
			if (methods.TryGetValue(key, out var found))
				return found;
			for (var t = type; found == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
				found = t.GetMethods(All).FirstOrDefault(m => m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length == argc
					&& (argc == 0 || (arg == null ? !m.GetParameters()[0].ParameterType.IsValueType : m.GetParameters()[0].ParameterType.IsInstanceOfType(arg))));
			return methods[key] = found;
		}

		internal static object Invoke(object target, MethodInfo m, object[] args)
		{
			try
			{
				return m.Invoke(target, args);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogError(e.InnerException);
				return null;
			}
		}

		static void Message(MonoBehaviour b, string name, params object[] args)
		{
			var m = Method(b.GetType(), name, args.Length, args.FirstOrDefault());
			if (m != null && Invoke(b, m, args.Length == 0 ? null : args) is IEnumerator e)
				b.StartCoroutine(e);
		}

		internal static void Refresh(MonoBehaviour b)
		{
			if (b.destroyed)
				return;
			if (!b.awoken && b.gameObject.activeInHierarchy)
			{
				b.awoken = true;
				Message(b, "Awake");
			}
			bool want = !b.destroyed && b.enabled && b.gameObject.activeInHierarchy;
			if (want != b.enabledCalled)
			{
				b.enabledCalled = want;
				Message(b, want ? "OnEnable" : "OnDisable");
			}
			if (!b.gameObject.activeInHierarchy)
				b.StopAllCoroutines();
		}

		internal static void Sync(GameObject g)
		{
			foreach (var b in g.components.OfType<MonoBehaviour>().ToArray())
				Refresh(b);
			foreach (var c in g.transform.children.ToArray())
				Sync(c.gameObject);
		}

		internal static void Step(Coroutine c)
		{
			object y;
			try
			{
				if (!c.routine.MoveNext())
				{
					c.done = true;
					return;
				}
				y = c.routine.Current;
			}
			catch (Exception e)
			{
				c.done = true;
				Debug.LogError(e);
				return;
			}
			c.frame = frame;
			c.until = y is WaitForSeconds w ? clock + w.seconds : 0;
			c.wait = y is IEnumerator nested ? c.owner.StartCoroutine(nested) : y as YieldInstruction;
		}

		internal static void Destroy(Object o)
		{
			if (o != null && !doomed.Contains(o))
				doomed.Add(o);
		}

		internal static void Kill(Object o)
		{
			// Destroying a Transform removes its whole GameObject here, whereas Unity refuses to
			// destroy a Transform and logs an error.
			if (o is Transform t)
				o = t.gameObject;
			if (o == null)
				return;
			if (o is GameObject g)
			{
				var bs = Tree(g).SelectMany(x => x.components.OfType<MonoBehaviour>()).ToList();
				foreach (var b in bs)
					if (b.enabledCalled)
					{
						b.enabledCalled = false;
						Message(b, "OnDisable");
					}
				foreach (var b in bs)
					if (b.awoken)
						Message(b, "OnDestroy");
				g.transform.Attach(null);
				foreach (var x in Tree(g).ToList())
				{
					x.destroyed = true;
					x.components.ForEach(c => c.destroyed = true);
					objects.Remove(x);
				}
			}
			else if (o is Component c)
			{
				if (c is MonoBehaviour b)
				{
					if (b.enabledCalled)
					{
						b.enabledCalled = false;
						Message(b, "OnDisable");
					}
					if (b.awoken)
						Message(b, "OnDestroy");
				}
				c.gameObject.components.Remove(c);
				c.destroyed = true;
			}
			else
				o.destroyed = true;
			coroutines.ForEach(c => c.done |= c.owner.destroyed);
			invokes.ForEach(i => i.dead |= i.owner.destroyed);
		}

		internal static Object Clone(Object original)
		{
			if (original == null)
				throw new ArgumentException("The Object you want to instantiate is null.");
			if (original is Component oc)
				return ((GameObject)Clone(oc.gameObject)).components[oc.gameObject.components.IndexOf(oc)];
			if (!(original is GameObject src))
			{
				var copy = original.Copy();
				copy.name = original.name + "(Clone)";
				return copy;
			}
			var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			var root = CloneTree(src, null, map);
			root.name = src.name + "(Clone)";
			root.transform.localPosition = src.transform.position;
			root.transform.localRotation = src.transform.rotation;
			foreach (var pair in map)
				if (pair.Key is Component a && !(a is Transform))
					CopyFields(a, (Component)pair.Value, map);
			Sync(root);
			return root;
		}

		static GameObject CloneTree(GameObject s, Transform parent, Dictionary<Object, Object> map)
		{
			var g = new GameObject(s.name) { tag = s.tag, active = s.active };
			map[s] = g;
			map[s.transform] = g.transform;
			g.transform.Attach(parent);
			g.transform.localPosition = s.transform.localPosition;
			g.transform.localRotation = s.transform.localRotation;
			g.transform.localScale = s.transform.localScale;
			foreach (var c in s.components)
				if (!(c is Transform))
					map[c] = Make(g, c.GetType());
			foreach (var c in s.transform.children)
				CloneTree(c.gameObject, g.transform, map);
			return g;
		}

		static void CopyFields(Component a, Component b, Dictionary<Object, Object> map)
		{
			if (a is Behaviour ab)
				((Behaviour)b).on = ab.on;
			for (var t = a.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
				foreach (var f in t.GetFields(All))
				{
					if (f.IsDefined(typeof(NonSerializedAttribute)) || f.IsInitOnly || !(f.IsPublic || f.IsDefined(typeof(SerializeField)) || t.Assembly == typeof(Engine).Assembly))
						continue;
					var v = f.GetValue(a);
					if (Map(ref v, map))
						f.SetValue(b, v);
				}
		}

		static bool Map(ref object v, Dictionary<Object, Object> map)
		{
			switch (v)
			{
				case null:
				case string _:
					return true;
				case Object o:
					if (map.TryGetValue(o, out var m))
						v = m;
					return true;
				case Array a:
					var n = (Array)a.Clone();
					for (int i = 0; i < n.Length; i++)
					{
						var e = n.GetValue(i);
						if (Map(ref e, map))
							n.SetValue(e, i);
					}
					v = n;
					return true;
				case IList l when l.GetType().IsGenericType && l.GetType().GetGenericTypeDefinition() == typeof(List<>):
					var copy = (IList)Activator.CreateInstance(l.GetType());
					foreach (var x in l)
					{
						var e = x;
						Map(ref e, map);
						copy.Add(e);
					}
					v = copy;
					return true;
			}
			var type = v.GetType();
			return type.IsValueType || type.IsDefined(typeof(SerializableAttribute), false) && type.Assembly != typeof(object).Assembly;
		}
	}
}
