// Stand-in for Unity: the host's side of the engine. It keeps the one global scene, calls the
// scripts' messages, runs the frame loop and coroutines, and takes input, scenes and resets from
// the program or a test.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>
	/// Runs the scene the way Unity's player loop would for the game's scripts. It holds the live
	/// objects and wakes scripts once a build or clone is complete. Each Frame advances the clock,
	/// then runs Start, mouse messages, Update, coroutines, LateUpdate, OnPostRender and OnGUI, and
	/// after that any due destroys and scene loads. Tests feed input and scenes through its public
	/// methods, and Reset returns everything to an empty scene with fresh preferences.
	/// </summary>
	public static class Host
	{
		// One frame's step on the clock, in seconds before Time.timeScale.
		public const float FrameStep = 1f / 30f;

		internal static readonly List<GameObject> objects = new List<GameObject>();
		static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static readonly List<KeyValuePair<Object, float>> pendingDestroys = new List<KeyValuePair<Object, float>>();
		static readonly List<MonoBehaviour> pendingAwake = new List<MonoBehaviour>();
		static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		static readonly List<AsyncOperation> loads = new List<AsyncOperation>();
		static int building;
		static GameObject mouseDownTarget;

		internal static int frameCount;
		internal static float audioTime;
		internal static bool quitRequested;

		// Every message logged through Debug, as "Log: text", "Warning: text" or "Error: text".
		public static readonly List<string> Log = new List<string>();
		public static bool Echo = true;

		// The scenes in build order, for Application.LoadLevel(int) and loadedLevel.
		public static readonly List<string> Levels = new List<string>();

		public static string ResourcesPath = Path.Combine(AppContext.BaseDirectory, "Resources");

		// PlayerPrefs file; setting it makes PlayerPrefs read that file again, as a new start would.
		public static string PrefsPath
		{
			get { return PlayerPrefs.path; }
			set { PlayerPrefs.path = value; PlayerPrefs.values = null; }
		}

		public static bool HasQuit { get { return quitRequested; } }
		public static int FrameCount { get { return frameCount; } }

		// An empty scene, the clock at zero, input released, preferences in a fresh temporary file.
		public static void Reset()
		{
			// Objects of the old scene are destroyed, so static references to them read as null.
			foreach (var g in objects)
			{
				g.destroyed = true;
				foreach (var c in g.components) c.destroyed = true;
			}
			objects.Clear(); coroutines.Clear(); pendingDestroys.Clear(); pendingAwake.Clear();
			scenes.Clear(); loads.Clear(); Levels.Clear(); Log.Clear();
			building = 0; mouseDownTarget = null; frameCount = 0; audioTime = 0; quitRequested = false;
			Time.time = 0; Time.deltaTime = 0; Time.timeScale = 1; Time.fixedDeltaTime = 0.02f;
			Input.Reset();
			AudioListener.pause = false;
			AudioSource.requests.Clear();
			AndroidJavaObject.Calls.Clear(); AndroidJavaObject.Proxies.Clear();
			TouchScreenKeyboard.current = null;
			Application.loadedLevel = 0; Application.loadedLevelName = "";
			PrefsPath = Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid().ToString("N") + ".txt");
		}

		// What a scene name creates when it is loaded.
		public static void RegisterScene(string name, Action build) { scenes[name] = build; }

		// Builds objects as a scene load would: their fields are set before Awake and OnEnable.
		public static void Build(Action build)
		{
			building++;
			try { build(); }
			finally { building--; }
			if (building == 0) WakePending();
		}

		// Awake and OnEnable for what was built, once it is all in place; inactive objects wake when activated.
		static void WakePending()
		{
			var woken = pendingAwake.ToList();
			pendingAwake.Clear();
			foreach (var b in woken)
				if (b && b.gameObject.activeInHierarchy) Wake(b);
		}

		// ---- frames ----

		public static void Frame()
		{
			frameCount++;
			// Time.deltaTime is always FrameStep times Time.timeScale, so 1/30 s at scale 1,
			// however much real time passes; Unity measures each frame's real duration instead.
			Time.deltaTime = FrameStep * Time.timeScale;
			Time.time += Time.deltaTime;
			// The audio clock moves one unscaled FrameStep per frame and stands still while
			// AudioListener.pause is set, whereas Unity's audio clock runs in real time.
			if (!AudioListener.pause) audioTime += FrameStep;
			Input.BeginFrame();

			RunStarts();
			MouseMessages();
			// FixedUpdate is never called and no physics step runs; Unity calls FixedUpdate once
			// for each Time.fixedDeltaTime that has passed.
			ForEachBehaviour("Update");
			ResumeCoroutines(false);
			ForEachBehaviour("LateUpdate");
			foreach (var cam in FindAll<Camera>().Where(c => c.enabled).ToList())
				foreach (var b in cam.GetComponents<MonoBehaviour>())
					if (b.started && b.isActiveAndEnabled) Call(b, "OnPostRender", null, false);
			ForEachBehaviour("OnGUI");
			ResumeCoroutines(true);

			foreach (var d in pendingDestroys.Where(d => d.Value <= Time.time).ToList())
			{
				pendingDestroys.Remove(d);
				if (d.Key) DestroyNow(d.Key);
			}
			foreach (var op in loads.ToList())
			{
				// Load progress climbs a fixed 0.3 per frame until it is capped at 0.9, whereas
				// Unity's progress follows the real loading. At the cap, the scene loads only if
				// allowSceneActivation is set.
				op.progress = Math.Min(0.9f, op.progress + 0.3f);
				if (op.progress >= 0.9f && op.allowSceneActivation) { loads.Remove(op); LoadNow(op); }
			}
			Input.EndFrame();
		}

		public static void RunFrames(int n) { for (int i = 0; i < n; i++) Frame(); }

		public static void RunSeconds(float seconds)
		{
			float end = Time.time + seconds;
			int guard = (int)(seconds / FrameStep) + 2;
			while (Time.time < end - 1e-4f && guard-- > 0) Frame();
		}

		// Runs frames until the condition holds; false when maxSeconds of frames pass first.
		public static bool RunUntil(Func<bool> condition, float maxSeconds = 60)
		{
			for (int i = 0; i <= (int)(maxSeconds / FrameStep); i++)
			{
				if (condition()) return true;
				Frame();
			}
			return condition();
		}

		// True while anything is left to run: a behaviour with a frame message, a coroutine, a pending load or destroy.
		public static bool HasWork
		{
			get
			{
				if (quitRequested) return false;
				if (coroutines.Any(c => !c.finished) || loads.Count > 0 || pendingDestroys.Count > 0) return true;
				return Behaviours().Any(b => b.enabled && (!b.started || new[] { "Update", "LateUpdate", "OnGUI" }.Any(m => Method(b.GetType(), m, 0) != null)));
			}
		}

		static IEnumerable<MonoBehaviour> Behaviours()
		{
			return objects.Where(g => !g.destroyed && g.activeInHierarchy).SelectMany(g => g.GetComponents<MonoBehaviour>()).ToList();
		}

		static void RunStarts()
		{
			bool any = true;
			while (any)
			{
				any = false;
				foreach (var b in Behaviours())
				{
					if (b.started || !b.awoken || !b.isActiveAndEnabled) continue;
					b.started = any = true;
					var routine = Call(b, "Start", null, false) as IEnumerator;
					if (routine != null) StartCoroutine(b, routine, null);
				}
			}
		}

		static void ForEachBehaviour(string message)
		{
			foreach (var b in Behaviours())
				if (b && b.started && b.isActiveAndEnabled) Call(b, message, null, false);
		}

		/// <summary>
		/// Only OnMouseDown, OnMouseUp and OnMouseUpAsButton are sent, and only for a 2D collider
		/// under the main camera; Unity also sends OnMouseDrag, OnMouseEnter, OnMouseOver and
		/// OnMouseExit.
		/// </summary>
		static void MouseMessages()
		{
			if (Input.GetMouseButtonDown(0))
			{
				var hit = ColliderUnderMouse();
				mouseDownTarget = hit ? hit.gameObject : null;
				if (mouseDownTarget) SendToAll(mouseDownTarget, "OnMouseDown");
			}
			if (Input.GetMouseButtonUp(0) && mouseDownTarget)
			{
				var target = mouseDownTarget;
				mouseDownTarget = null;
				SendToAll(target, "OnMouseUp");
				var hit = ColliderUnderMouse();
				if (hit && hit.gameObject == target) SendToAll(target, "OnMouseUpAsButton");
			}
		}

		static Collider2D ColliderUnderMouse()
		{
			var cam = Camera.main;
			return cam ? Physics2D.OverlapPoint(cam.ScreenToWorldPoint(Input.mousePosition)) : null;
		}

		static void SendToAll(GameObject go, string message)
		{
			foreach (var b in go.GetComponents<MonoBehaviour>()) Call(b, message, null, false);
		}

		// ---- input ----

		// Presses the left mouse button at a point of the screen (pixels, origin bottom left).
		public static void PressScreen(Vector3 screenPoint) { Input.mousePosition = screenPoint; Input.pendingDown = true; }
		// Presses at a point of the world, seen through the main camera.
		public static void Press(Vector3 worldPoint) { PressScreen(Camera.main.WorldToScreenPoint(worldPoint)); }
		public static void MoveMouse(Vector3 worldPoint) { Input.mousePosition = Camera.main.WorldToScreenPoint(worldPoint); }
		public static void Release() { Input.pendingUp = true; }

		// Press, one frame, release, one frame: a child's tap.
		public static void Click(Vector3 worldPoint) { Press(worldPoint); Frame(); Release(); Frame(); }
		public static void ClickScreen(Vector3 screenPoint) { PressScreen(screenPoint); Frame(); Release(); Frame(); }
		// A child's drag: press at the first point, move through the others a frame each, release.
		public static void Drag(params Vector3[] path)
		{
			Press(path[0]); Frame();
			for (int i = 1; i < path.Length; i++) { MoveMouse(path[i]); Frame(); }
			Release(); Frame();
		}
		// A right click where the mouse is, for one frame.
		public static void RightClick() { Input.pendingRightDown = true; Frame(); }

		// Types text: Input.inputString for the next frame, and into an open touch-screen keyboard.
		public static void Type(string text)
		{
			Input.pendingString += text;
			var k = TouchScreenKeyboard.current;
			if (k != null && k.active) k.text += text;
		}

		public static void KeyDown(KeyCode key) { Input.pendingKeys.Add(key); }

		// ---- messages ----

		static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();

		// A message method declared on the script's class or a base class, public or not.
		static MethodInfo Method(Type type, string name, int args)
		{
			string key = type.FullName + ":" + name + ":" + args;
			MethodInfo m;
			if (methods.TryGetValue(key, out m)) return m;
			for (Type t = type; m == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
			{
				var found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.Where(x => x.Name == name && x.GetParameters().Length <= 1 && !x.IsGenericMethodDefinition).ToList();
				m = found.FirstOrDefault(x => x.GetParameters().Length == args) ?? found.FirstOrDefault();
			}
			return methods[key] = m;
		}

		// Calls a message if the script has it; exceptions are logged and the frame goes on, as in Unity.
		internal static object Call(MonoBehaviour target, string name, object arg, bool missingIsError)
		{
			var m = Method(target.GetType(), name, arg == null ? 0 : 1);
			if (m == null)
			{
				if (missingIsError) Debug.LogError("Coroutine '" + name + "' couldn't be started!");
				return null;
			}
			try { return m.Invoke(target, m.GetParameters().Length == 0 ? null : new[] { arg }); }
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException); return null; }
		}

		internal static bool Send(MonoBehaviour target, string name, object arg)
		{
			if (Method(target.GetType(), name, arg == null ? 0 : 1) == null) return false;
			Call(target, name, arg, false);
			return true;
		}

		// ---- life cycle ----

		static void Wake(MonoBehaviour b)
		{
			if (b.awoken) return;
			b.awoken = true;
			Call(b, "Awake", null, false);
			if (b && b.isActiveAndEnabled) Call(b, "OnEnable", null, false);
		}

		internal static void ComponentAdded(Component c)
		{
			var b = c as MonoBehaviour;
			if (b == null) return;
			if (building > 0) pendingAwake.Add(b);
			else if (b.gameObject.activeInHierarchy) Wake(b);
		}

		internal static void EnabledChanged(Behaviour c)
		{
			var b = c as MonoBehaviour;
			if (b != null && b.awoken && b.gameObject.activeInHierarchy)
				Call(b, b.enabled ? "OnEnable" : "OnDisable", null, false);
		}

		internal static void ActivationChanged(GameObject go, bool nowActive)
		{
			foreach (var b in go.GetComponents<MonoBehaviour>())
			{
				if (nowActive)
				{
					if (building > 0 && !b.awoken) pendingAwake.Add(b);
					else if (!b.awoken) Wake(b);
					else if (b.enabled) Call(b, "OnEnable", null, false);
				}
				else
				{
					if (b.awoken && b.enabled) Call(b, "OnDisable", null, false);
					StopCoroutines(b, c => true);
				}
			}
			foreach (Transform child in go.transform.children.ToList())
				if (child.gameObject.activeSelf) ActivationChanged(child.gameObject, nowActive);
		}

		internal static void ScheduleDestroy(Object obj, float delay)
		{
			pendingDestroys.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));
		}

		internal static void DestroyNow(Object obj)
		{
			var go = obj as GameObject;
			var c = obj as Component;
			if (go != null)
			{
				var all = go.transform.Subtree(true).Select(t => t.gameObject).ToList();
				var behaviours = all.SelectMany(g => g.GetComponents<MonoBehaviour>()).ToList();
				foreach (var b in behaviours)
					if (b.awoken && b.isActiveAndEnabled) Call(b, "OnDisable", null, false);
				foreach (var b in behaviours)
					if (b.awoken) Call(b, "OnDestroy", null, false);
				if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
				foreach (var g in all)
				{
					foreach (var comp in g.components) { comp.destroyed = true; StopCoroutines(comp as MonoBehaviour, x => true); }
					g.destroyed = true;
					objects.Remove(g);
				}
			}
			else if (c is Transform)
				Debug.LogError("Destroying the transform component is not allowed.");
			else if (c != null)
			{
				var b = c as MonoBehaviour;
				if (b != null && b.awoken && b.isActiveAndEnabled) Call(b, "OnDisable", null, false);
				if (b != null && b.awoken) Call(b, "OnDestroy", null, false);
				StopCoroutines(b, x => true);
				c.destroyed = true;
				c.gameObject.components.Remove(c);
			}
			else obj.destroyed = true;
		}

		internal static IEnumerable<T> FindAll<T>()
		{
			var live = objects.Where(g => !g.destroyed && g.activeInHierarchy).ToList();
			if (typeof(T) == typeof(GameObject)) return live.Cast<T>();
			return live.SelectMany(g => g.GetComponents<T>());
		}

		// ---- coroutines ----

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			var c = new Coroutine { owner = owner, methodName = methodName };
			if (!owner.gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				c.finished = true;
				return c;
			}
			c.stack.Push(routine);
			coroutines.Add(c);
			c.Step();
			return c;
		}

		internal static void StopCoroutines(MonoBehaviour owner, Func<Coroutine, bool> which)
		{
			if (owner == null) return;
			foreach (var c in coroutines.Where(c => ReferenceEquals(c.owner, owner) && which(c)).ToList())
				c.finished = true;
		}

		static void ResumeCoroutines(bool endOfFrame)
		{
			bool any = true;
			while (any)
			{
				any = false;
				foreach (var c in coroutines.ToList())
					if (c.Ready(endOfFrame)) { c.Step(); any = true; }
				coroutines.RemoveAll(c => c.finished);
			}
		}

		// ---- cloning ----

		internal static Object Clone(Object original, Vector3? position, Quaternion? rotation)
		{
			var source = original as GameObject ?? (original as Component)?.gameObject;
			if (source == null) return original.ShallowCopy();
			var map = new Dictionary<Object, Object>();
			building++;
			GameObject copy;
			try
			{
				copy = CloneTree(source, null, map);
				foreach (var pair in map.ToList())
					if (pair.Key is Component && !(pair.Key is Transform)) CopyFields(pair.Key, pair.Value, map);
			}
			finally { building--; }
			copy.name = source.name + "(Clone)";
			copy.transform.position = position ?? source.transform.position;
			copy.transform.rotation = rotation ?? source.transform.rotation;
			copy.transform.localScale = source.transform.localScale;
			if (building == 0) WakePending();
			return map[original];
		}

		static GameObject CloneTree(GameObject source, Transform parent, Dictionary<Object, Object> map)
		{
			var copy = new GameObject(source.name) { tag = source.tag, layer = source.layer };
			copy.activeSelfValue = source.activeSelf;
			map[source] = copy;
			map[source.transform] = copy.transform;
			copy.transform.SetParent(parent, false);
			copy.transform.localPosition = source.transform.localPosition;
			copy.transform.localRotation = source.transform.localRotation;
			copy.transform.localScale = source.transform.localScale;
			foreach (var comp in source.components.Where(x => !(x is Transform) && !x.destroyed).ToList())
			{
				var c = (Component)Activator.CreateInstance(comp.GetType(), true);
				c.owner = copy;
				copy.components.Add(c);
				map[comp] = c;
				if (c is MonoBehaviour b) pendingAwake.Add(b);
			}
			foreach (Transform child in source.transform.children.ToList())
				CloneTree(child.gameObject, copy.transform, map);
			return copy;
		}

		// Copies what Unity would serialize: public or [SerializeField] fields of scripts, and the
		// plain state of the engine's own components.
		static void CopyFields(object from, object to, Dictionary<Object, Object> map)
		{
			for (Type t = from.GetType(); t != null && t != typeof(Component) && t != typeof(object); t = t.BaseType)
			{
				if (t == typeof(MonoBehaviour)) continue;
				bool engine = t.Assembly == typeof(Host).Assembly;
				foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					object v = f.GetValue(from);
					if (engine)
					{
						if (f.IsDefined(typeof(NonSerializedAttribute), false)) continue;
						if (v == null || f.FieldType.IsValueType || v is string || v is Object) f.SetValue(to, Remap(v, map));
					}
					else if (!f.IsDefined(typeof(NonSerializedAttribute), false) && !f.IsInitOnly && (f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && !typeof(Delegate).IsAssignableFrom(f.FieldType))
						f.SetValue(to, Remap(v, map));
				}
			}
		}

		static object Remap(object v, Dictionary<Object, Object> map)
		{
			Object o = v as Object;
			if ((object)o != null) { Object m; return map.TryGetValue(o, out m) ? m : o; }
			if (v is Array a)
			{
				var copy = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) copy.SetValue(Remap(a.GetValue(i), map), i);
				return copy;
			}
			if (v is IList list && v.GetType().IsGenericType)
			{
				var copy = (IList)Activator.CreateInstance(v.GetType());
				foreach (object item in list) copy.Add(Remap(item, map));
				return copy;
			}
			if (v != null && !(v is string) && v.GetType().IsClass && v.GetType().IsDefined(typeof(SerializableAttribute), false))
			{
				object copy = Activator.CreateInstance(v.GetType(), true);
				CopyFields(v, copy, map);
				return copy;
			}
			return v;
		}

		// ---- scenes ----

		internal static AsyncOperation RequestLoad(string name, int index, bool async)
		{
			var op = new AsyncOperation { name = name, index = index };
			if (!async) op.progress = 0.9f;
			loads.Add(op);
			return op;
		}

		static void LoadNow(AsyncOperation op)
		{
			foreach (var go in objects.Where(g => g.transform.parent == null && !g.keepOnLoad).ToList())
				if (!go.destroyed) DestroyNow(go);
			var survivors = Behaviours();
			Application.loadedLevel = op.index;
			Application.loadedLevelName = op.name;
			Action build;
			if (scenes.TryGetValue(op.name, out build)) Build(build);
			op.progress = 1;
			op.isDone = true;
			// OnLevelWasLoaded may be a coroutine, as Start may.
			foreach (var b in survivors)
				if (b && Call(b, "OnLevelWasLoaded", op.index, false) is IEnumerator routine) StartCoroutine(b, routine, null);
		}
	}
}
