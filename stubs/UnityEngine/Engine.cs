// Stand-in for Unity's engine (UnityEngine.dll) and for the part of it that Unity's player plays:
// the life cycle (Awake, OnEnable, Start, Update, LateUpdate, coroutines, OnDisable), cloning,
// destruction and scene loads. No pixels, sound or physics simulation. Host is the player's part.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine
{
	/// <summary>
	/// What Unity's player does and its API lacks: build scenes, run frames, feed input, set the
	/// quality level and screen, and clear everything between runs.
	/// </summary>
	public static class Host
	{
		/// <summary>Builds the scene of a build index when the scripts load it.</summary>
		public static Action<int> sceneBuilder;
		/// <summary>Where Debug.Log writes.</summary>
		public static TextWriter log = TextWriter.Null;
		public static int qualityLevel = 2;
		public static int screenWidth = 1920, screenHeight = 1080;
		public static Vector3 acceleration;
		public static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
		/// <summary>The touches of the next frame; they are cleared after it.</summary>
		public static readonly List<Touch> touches = new List<Touch>();
		public static readonly List<(Color color, Vector3 center, float radius)> gizmos = new List<(Color, Vector3, float)>();

		/// <summary>
		/// Clears every object, pref, input and running load.
		/// </summary>
		public static void Reset()
		{
			ClearScene();
			Engine.loads.Clear();
			PlayerPrefs.DeleteAll();
			axes.Clear();
			touches.Clear();
			gizmos.Clear();
			acceleration = Vector3.zero;
			qualityLevel = 2;
			screenWidth = 1920;
			screenHeight = 1080;
			sceneBuilder = null;
			Time.time = Time.deltaTime = 0;
			Engine.scene = 0;
			Random.InitState(0);
		}

		/// <summary>
		/// Runs build as a scene file loads: the objects it makes wake (Awake, OnEnable) once it
		/// is done, so their inspector values are set first.
		/// </summary>
		public static void Build(Action build)
		{
			Engine.building++;
			try {
				build();
			} finally {
				Engine.building--;
			}
			foreach (GameObject o in Engine.objects.ToArray())
				if (o.activeInHierarchy)
					foreach (Component c in o.components.ToArray())
						if (!c.awake)
							Engine.Wake(c);
		}

		/// <summary>
		/// Clears the open scene's objects and builds that build index through sceneBuilder.
		/// </summary>
		public static void Load(int buildIndex)
		{
			ClearScene();
			Engine.scene = buildIndex;
			Build(() => sceneBuilder?.Invoke(buildIndex));
		}

		static void ClearScene()
		{
			foreach (GameObject o in Engine.objects.ToArray())
				Engine.Forget(o);
			Engine.routines.Clear();
		}

		/// <summary>
		/// One frame: Start where due, Update, LateUpdate, then coroutines and scene loads.
		/// </summary>
		public static void Frame(float deltaTime = 0.02f)
		{
			Time.deltaTime = deltaTime;
			Time.time += deltaTime;
			Engine.frame++;
			MonoBehaviour[] live = Engine.objects.Where(o => o.activeInHierarchy)
				.SelectMany(o => o.components.OfType<MonoBehaviour>()).Where(b => b.enabled).ToArray();
			foreach (MonoBehaviour b in live)
				if (!b.started && Engine.Live(b)) {
					b.started = true;
					Engine.Call(b, "Start");
				}
			foreach (MonoBehaviour b in live)
				if (b.started && Engine.Live(b))
					Engine.Call(b, "Update");
			foreach (MonoBehaviour b in live)
				if (b.started && Engine.Live(b))
					Engine.Call(b, "LateUpdate");
			foreach (var r in Engine.routines.ToArray())
				if (!r.owner || !r.owner.gameObject.activeInHierarchy)
					Engine.routines.Remove(r);
				else if (r.frame != Engine.frame && Time.time + 1e-4f >= r.until && !Engine.Step(r))
					Engine.routines.Remove(r);
			touches.Clear();
			foreach (AsyncOperation load in Engine.loads.ToArray())
				if (load.progress < 0.9f)
					load.progress = 0.9f;
				else {
					Engine.loads.Remove(load);
					Load(load.buildIndex);
					load.progress = 1;
					load.isDone = true;
				}
		}

		/// <summary>
		/// Runs frames until seconds of game time have passed.
		/// </summary>
		public static void Run(float seconds, float deltaTime = 0.02f)
		{
			for (float t = 0; t < seconds - 1e-4f; t += deltaTime)
				Frame(deltaTime);
		}

		/// <summary>
		/// Calls OnDrawGizmos on the active behaviours, as the editor does, and lists what they drew.
		/// </summary>
		public static List<(Color color, Vector3 center, float radius)> DrawGizmos()
		{
			gizmos.Clear();
			foreach (GameObject o in Engine.objects.Where(o => o.activeInHierarchy).ToArray())
				o.SendMessage("OnDrawGizmos");
			return gizmos;
		}
	}

	static class Engine
	{
		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<Routine> routines = new List<Routine>();
		internal static readonly List<AsyncOperation> loads = new List<AsyncOperation>();
		internal static int building, frame, scene;
		static readonly Dictionary<(Type, string), MethodInfo[]> methods = new Dictionary<(Type, string), MethodInfo[]>();

		internal class Routine
		{
			public MonoBehaviour owner;
			public IEnumerator routine;
			public float until;
			public int frame;
		}

		internal static bool Live(Behaviour b) => b && b.enabled && b.gameObject.activeInHierarchy;

		internal static Component Attach(GameObject owner, Component c)
		{
			c.owner = owner;
			owner.components.Add(c);
			if (owner.activeInHierarchy && building == 0)
				Wake(c);
			return c;
		}

		internal static void Wake(Component c)
		{
			c.awake = true;
			Call(c, "Awake");
			if (c is Behaviour b && b.enabled && !c.destroyed)
				Call(c, "OnEnable");
		}

		/// <summary>
		/// Wakes or puts to sleep an object and its children that follow its activation.
		/// </summary>
		internal static void Walk(GameObject o, bool on, bool root = true)
		{
			if (!root && !o.activeSelf)
				return;
			foreach (Component c in o.components.ToArray())
				if (!c.awake) {
					if (on && building == 0)
						Wake(c);
				} else if (c is Behaviour b && b.enabled)
					Call(c, on ? "OnEnable" : "OnDisable");
			foreach (Transform child in o.transform.children.ToArray())
				Walk(child.gameObject, on, false);
		}

		/// <summary>
		/// Calls a method by name as Unity does: with the value where it takes one, else without.
		/// </summary>
		internal static void Call(Component target, string name, object value = null)
		{
			Type type = target.GetType();
			if (!methods.TryGetValue((type, name), out MethodInfo[] found)) {
				var list = new List<MethodInfo>();
				for (Type t = type; t != null; t = t.BaseType)
					list.AddRange(t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
						.Where(m => m.Name == name && m.GetParameters().Length <= 1));
				methods[(type, name)] = found = list.ToArray();
			}
			MethodInfo method = found.FirstOrDefault(m => m.GetParameters().Length == 1 && value != null && m.GetParameters()[0].ParameterType.IsInstanceOfType(value))
				?? found.FirstOrDefault(m => m.GetParameters().Length == 0);
			if (method == null)
				return;
			try {
				method.Invoke(target, method.GetParameters().Length == 1 ? new[] { value } : null);
			} catch (TargetInvocationException e) {
				ExceptionDispatchInfo.Capture(e.InnerException).Throw();
			}
		}

		internal static void StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			var r = new Routine { owner = owner, routine = routine };
			if (Step(r))
				routines.Add(r);
		}

		internal static bool Step(Routine r)
		{
			if (!r.routine.MoveNext())
				return false;
			r.frame = frame;
			r.until = r.routine.Current is WaitForSeconds w ? Time.time + w.seconds : 0;
			return true;
		}

		internal static void Destroy(Object obj)
		{
			if (!obj)
				return;
			if (obj is GameObject o) {
				if (o.activeInHierarchy)
					Walk(o, false);
				o.transform.SetParent(null);
				Forget(o);
			} else if (obj is Component c) {
				if (c is Behaviour b && c.awake && Live(b))
					Call(c, "OnDisable");
				c.gameObject.components.Remove(c);
				c.destroyed = true;
			} else {
				obj.destroyed = true;
			}
		}

		internal static void Forget(GameObject o)
		{
			o.destroyed = true;
			objects.Remove(o);
			foreach (Component c in o.components)
				c.destroyed = true;
			foreach (Transform child in o.transform.children.ToArray())
				Forget(child.gameObject);
		}

		/// <summary>
		/// Copies the object, its children and its components' field values; references into the
		/// copied hierarchy point at the copies.
		/// </summary>
		internal static T Clone<T>(T original, Transform parent, Vector3? position, Quaternion? rotation) where T : Object
		{
			GameObject source = original as GameObject ?? (original as Component).gameObject;
			var map = new Dictionary<Object, Object>();
			building++;
			GameObject copy;
			try {
				copy = Copy(source, map);
				foreach (var pair in map)
					if (pair.Key is Component from)
						CopyFields(from, (Component)pair.Value, map);
				copy.name = source.name + "(Clone)";
				copy.transform.SetParent(parent);
				if (position.HasValue) {
					copy.transform.position = position.Value;
					copy.transform.rotation = rotation.Value;
				}
			} finally {
				building--;
			}
			if (building == 0)
				foreach (Component c in map.Values.OfType<Component>())
					if (c.gameObject.activeInHierarchy)
						Wake(c);
			return (T)map[original];
		}

		static GameObject Copy(GameObject source, Dictionary<Object, Object> map)
		{
			var copy = new GameObject(source.name) { tag = source.tag, layer = source.layer };
			if (!source.activeSelf)
				copy.SetActive(false);
			map[source] = copy;
			map[source.transform] = copy.transform;
			foreach (Component c in source.components.Where(c => !(c is Transform)))
				map[c] = Attach(copy, (Component)Activator.CreateInstance(c.GetType(), true));
			foreach (Transform child in source.transform.children)
				Copy(child.gameObject, map).transform.SetParent(copy.transform);
			return copy;
		}

		static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
		{
			for (Type t = from.GetType(); t != typeof(Component); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (f.IsPublic || f.IsDefined(typeof(SerializeField)))
						f.SetValue(to, Remap(f.GetValue(from), map));
		}

		static object Remap(object value, Dictionary<Object, Object> map)
		{
			if (value is Object o && map.TryGetValue(o, out Object copy))
				return copy;
			if (value is Array a) {
				var array = (Array)a.Clone();
				for (int i = 0; i < array.Length; i++)
					array.SetValue(Remap(array.GetValue(i), map), i);
				return array;
			}
			return value;
		}
	}
}
