// Stand-in for the Unity player loop (engine, host side): the frame loop, scenes, prefabs, log, input injection.
//
// EngineHost is what a host (example/, a test) drives in place of the Unity player:
//   Reset(clearRegistrations)          destroy every object, clear starts/coroutines/invokes/destroys/loads,
//                                      time, input, Log, Exceptions, LoadedScenes, OpenedUrls; re-read PlayerPrefs
//                                      from its file on next use. Scene builders and prefabs stay unless true.
//   RegisterScene(name, build)         the builder that creates a scene's objects when the scene loads.
//   RegisterPrefab(path, gameObject)   what Resources.Load(path) answers for a GameObject; the object leaves the
//                                      scene (no messages, not found) and serves only as an original to clone.
//   LoadScene(name)                    load a scene at once (Application.LoadLevelAdditive/LoadLevelAsync wait for
//                                      the end of a frame).
//   Step()                             one frame: time += FrameTime * Time.timeScale (while WWW requests are in
//                                      flight a frame waits up to FrameTime in real time); Start for new components;
//                                      FixedUpdate; trigger contacts (OnTriggerEnter/Stay/Exit); Update; Invoke;
//                                      coroutines; LateUpdate; end-of-frame coroutines; deferred Destroy; pending
//                                      scene loads (LoadLevelAdditive, LoadLevelAsync once allowSceneActivation).
//   RunFrames(n), RunUntil(cond, maxFrames)
//   SetTouches(params Touch[])         touches seen at once and until the end of the next frame.
//   SetMouse(position, held)           mouse state from now on (GetMouseButtonDown/Up until the end of the next frame).
//   PressKey(key)                      key state (GetKeyDown likewise); released after the next frame.
//   Settings: FrameTime, ResourcesPath, PersistentDataPath, GameServer (env GAME_SERVER), ScreenWidth/Height,
//   SystemLanguage, EchoLog. Records: Log (Debug lines; errors prefixed "Error: "), Exceptions (thrown by
//   messages/coroutines, also logged), LoadedScenes, ActiveScene, OpenedUrls (Application.OpenURL), QuitRequested
//   (Application.Quit), Screenshots (Application.CaptureScreenshot), PlayedSounds (clip names AudioSource played).
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
	public static class EngineHost
	{
		public static float FrameTime = 1f / 60f;
		public static bool EchoLog;
		public static readonly List<string> Log = new List<string>();
		public static readonly List<Exception> Exceptions = new List<Exception>();
		public static readonly List<string> LoadedScenes = new List<string>();
		public static readonly List<string> OpenedUrls = new List<string>();
		public static readonly List<string> Screenshots = new List<string>();
		public static readonly List<string> PlayedSounds = new List<string>();
		public static bool QuitRequested;
		public static string ActiveScene = "";
		public static string GameServer = Environment.GetEnvironmentVariable("GAME_SERVER");
		public static SystemLanguage SystemLanguage = SystemLanguage.Japanese;
		public static int ScreenWidth = 640;
		public static int ScreenHeight = 1136;

		static readonly List<GameObject> s_Objects = new List<GameObject>();
		static readonly List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
		static readonly List<MonoBehaviour> s_PendingStart = new List<MonoBehaviour>();
		static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
		static readonly List<(Object obj, double time)> s_PendingDestroy = new List<(Object, double)>();
		static readonly List<Invocation> s_Invokes = new List<Invocation>();
		static readonly List<(string name, bool additive, AsyncOperation op)> s_PendingLoads = new List<(string, bool, AsyncOperation)>();
		static readonly Dictionary<string, Action> s_Scenes = new Dictionary<string, Action>();
		static readonly Dictionary<string, GameObject> s_Prefabs = new Dictionary<string, GameObject>();

		static string s_ResourcesPath;
		static string s_PersistentDataPath;

		class Invocation
		{
			public MonoBehaviour target;
			public string method;
			public double time;
			public float repeat;
		}

		// ---- paths ----

		public static string ResourcesPath
		{
			get
			{
				if (s_ResourcesPath == null)
				{
					string beside = Path.Combine(AppContext.BaseDirectory, "Resources");
					s_ResourcesPath = beside;
					if (!Directory.Exists(beside))
					{
						for (var dir = new DirectoryInfo(Directory.GetCurrentDirectory()); dir != null; dir = dir.Parent)
						{
							string candidate = Path.Combine(dir.FullName, "src", "Resources");
							if (Directory.Exists(candidate)) { s_ResourcesPath = candidate; break; }
						}
					}
				}
				return s_ResourcesPath;
			}
			set { s_ResourcesPath = value; Resources.ClearCache(); }
		}

		public static string PersistentDataPath
		{
			get
			{
				if (s_PersistentDataPath == null)
				{
					s_PersistentDataPath = Path.Combine(Path.GetTempPath(), "engine-" + Guid.NewGuid().ToString("N"));
					Directory.CreateDirectory(s_PersistentDataPath);
				}
				return s_PersistentDataPath;
			}
			set
			{
				s_PersistentDataPath = value;
				if (value != null) Directory.CreateDirectory(value);
				PlayerPrefs.Unload();
			}
		}

		// ---- registration ----

		public static void RegisterScene(string name, Action build) { s_Scenes[name] = build; }

		public static void RegisterPrefab(string path, GameObject prefab)
		{
			s_Prefabs[path] = prefab;
			MarkAsset(prefab);
		}

		static void MarkAsset(GameObject go)
		{
			go.m_IsAsset = true;
			foreach (Transform c in go.transform.m_Children) MarkAsset(c.gameObject);
		}

		internal static GameObject Prefab(string path)
		{
			return s_Prefabs.TryGetValue(path, out var go) && go ? go : null;
		}

		internal static void AddTree(GameObject go)
		{
			s_Objects.Add(go);
			foreach (Component c in go.m_Components)
				if (c is MonoBehaviour mb) s_Behaviours.Add(mb);
			foreach (Transform child in go.transform.m_Children) AddTree(child.gameObject);
		}

		internal static void AddBehaviour(MonoBehaviour mb) { s_Behaviours.Add(mb); }
		internal static void QueueStart(MonoBehaviour mb) { s_PendingStart.Add(mb); }
		internal static void AddCoroutine(Coroutine co) { s_Coroutines.Add(co); }

		internal static IEnumerable<GameObject> AllGameObjects() { return s_Objects.ToArray(); }

		internal static IEnumerable<Object> ActiveObjectsOfType(Type type)
		{
			return ObjectsOfType(type, false);
		}

		internal static IEnumerable<Object> ObjectsOfType(Type type, bool includeInactive)
		{
			foreach (GameObject go in s_Objects.ToArray())
			{
				if (go.m_Destroyed || !(includeInactive || go.activeInHierarchy)) continue;
				if (type.IsAssignableFrom(typeof(GameObject))) yield return go;
				foreach (Component c in go.m_Components.ToArray())
					if (!c.m_Destroyed && type.IsInstanceOfType(c)) yield return c;
			}
		}

		// ---- destroy ----

		internal static void QueueDestroy(Object obj, float delay)
		{
			if (delay <= 0f && obj.m_DestroyQueued) return;
			if (delay <= 0f) obj.m_DestroyQueued = true;
			s_PendingDestroy.Add((obj, Time.timeAsDouble + delay));
		}

		internal static void DestroyNow(Object obj)
		{
			if (obj.m_Destroyed) return;
			switch (obj)
			{
				case GameObject go:
					DestroyGameObject(go);
					break;
				case Transform _:
					Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
					break;
				case Component c:
					if (c is MonoBehaviour mb)
					{
						mb.RunDestroy(c.m_GameObject.activeInHierarchy);
						s_Behaviours.Remove(mb);
					}
					c.m_Destroyed = true;
					c.m_GameObject.m_Components.Remove(c);
					break;
				default:
					obj.m_Destroyed = true;
					break;
			}
		}

		static void DestroyGameObject(GameObject root)
		{
			var tree = new List<GameObject>();
			Collect(root, tree);
			var wasActive = new bool[tree.Count];
			for (int i = 0; i < tree.Count; i++) wasActive[i] = tree[i].activeInHierarchy;
			for (int i = 0; i < tree.Count; i++)
			{
				if (!wasActive[i]) continue;
				foreach (Component c in tree[i].m_Components.ToArray())
					if (c is MonoBehaviour mb && mb.m_Awoken && mb.m_Enabled && !mb.m_Destroyed) mb.CallMessage("OnDisable");
			}
			foreach (GameObject go in tree)
			{
				foreach (Component c in go.m_Components.ToArray())
				{
					if (c.m_Destroyed) continue;
					if (c is MonoBehaviour mb)
					{
						mb.RunDestroy(false);
						s_Behaviours.Remove(mb);
					}
					c.m_Destroyed = true;
				}
				go.m_Destroyed = true;
				s_Objects.Remove(go);
			}
			Transform parent = root.transform.m_Parent;
			if (parent != null) parent.m_Children.Remove(root.transform);
		}

		static void Collect(GameObject go, List<GameObject> into)
		{
			into.Add(go);
			foreach (Transform c in go.transform.m_Children) Collect(c.gameObject, into);
		}

		// ---- invoke ----

		internal static void CancelInvoke(MonoBehaviour mb, string method)
		{
			s_Invokes.RemoveAll(i => i.target == (object)mb && (method == null || i.method == method));
		}

		// ---- scenes ----

		internal static void RequestLoad(string name, bool additive, AsyncOperation op)
		{
			s_PendingLoads.Add((name, additive, op));
		}

		// Loads a scene at once: destroys the roots not kept by DontDestroyOnLoad, then runs the scene's builder.
		public static void LoadScene(string name) { LoadSceneNow(name, false); }

		static void LoadSceneNow(string name, bool additive)
		{
			if (!additive)
			{
				foreach (GameObject go in s_Objects.ToArray())
					if (!go.m_Destroyed && go.transform.m_Parent == null && !go.m_DontDestroyOnLoad && !go.m_IsAsset)
						DestroyNow(go);
				ActiveScene = name;
			}
			LoadedScenes.Add(name);
			if (s_Scenes.TryGetValue(name, out Action build))
			{
				try { build(); }
				catch (Exception e) { Debug.LogException(e); }
			}
		}

		static void ProcessLoads()
		{
			var stillPending = new List<(string, bool, AsyncOperation)>();
			foreach (var (name, additive, op) in s_PendingLoads.ToArray())
			{
				s_PendingLoads.RemoveAt(0);
				if (op != null)
				{
					op.m_Progress = 0.9f;
					if (!op.allowSceneActivation) { stillPending.Add((name, additive, op)); continue; }
				}
				LoadSceneNow(name, additive);
				op?.Complete();
			}
			s_PendingLoads.InsertRange(0, stillPending);
		}

		// ---- the frame ----

		public static void Step()
		{
			Time.Advance(FrameTime);
			WWW.WaitForNetwork(FrameTime);

			while (s_PendingStart.Count > 0)
			{
				MonoBehaviour[] starts = s_PendingStart.ToArray();
				s_PendingStart.Clear();
				foreach (MonoBehaviour mb in starts) mb.RunStart();
			}

			CallAll("FixedUpdate");
			Physics.SimulateTriggers();
			CallAll("Update");
			RunInvokes();
			foreach (Coroutine co in s_Coroutines.ToArray())
				if (co.m_Wait != Coroutine.Wait.EndOfFrame && co.Ready()) co.Advance();
			CallAll("LateUpdate");
			foreach (Coroutine co in s_Coroutines.ToArray())
				if (!co.m_Done && co.m_Wait == Coroutine.Wait.EndOfFrame) co.Advance();
			s_Coroutines.RemoveAll(c => c.m_Done);

			ProcessDestroys();
			ProcessLoads();
			Input.EndFrame();
		}

		public static void RunFrames(int n)
		{
			for (int i = 0; i < n; i++) Step();
		}

		public static bool RunUntil(Func<bool> cond, int maxFrames)
		{
			for (int i = 0; i < maxFrames; i++)
			{
				if (cond()) return true;
				Step();
			}
			return cond();
		}

		static void CallAll(string message)
		{
			foreach (MonoBehaviour mb in s_Behaviours.ToArray())
			{
				if (!mb.m_Started || mb.m_Destroyed || !mb.m_Enabled || !mb.m_GameObject.activeInHierarchy) continue;
				MethodInfo m = mb.Message(message);
				if (m != null) Messages.Invoke(m, mb, Array.Empty<object>());
			}
		}

		static void RunInvokes()
		{
			foreach (Invocation inv in s_Invokes.ToArray())
			{
				if (!s_Invokes.Contains(inv) || Time.timeAsDouble < inv.time - 1e-6) continue;
				if (inv.target.m_Destroyed) { s_Invokes.Remove(inv); continue; }
				if (inv.repeat > 0f) inv.time += inv.repeat;
				else if (inv.repeat == 0f) inv.time = Time.timeAsDouble + FrameTime;
				else s_Invokes.Remove(inv);
				MethodInfo m = inv.target.Message(inv.method);
				if (m != null) Messages.Invoke(m, inv.target, Array.Empty<object>());
				else Debug.LogError("Trying to Invoke method: " + inv.target.GetType().Name + "." + inv.method + " couldn't be called.");
			}
		}

		static void ProcessDestroys()
		{
			var due = new List<Object>();
			for (int i = 0; i < s_PendingDestroy.Count; i++)
			{
				if (s_PendingDestroy[i].time <= Time.timeAsDouble + 1e-6)
				{
					due.Add(s_PendingDestroy[i].obj);
					s_PendingDestroy.RemoveAt(i--);
				}
			}
			foreach (Object o in due) DestroyNow(o);
		}

		// ---- input ----

		public static void SetTouches(params Touch[] touches) { Input.SetTouches(touches); }
		public static void SetMouse(Vector3 position, bool held) { Input.SetMouse(position, held); }
		public static void PressKey(KeyCode key) { Input.PressKey(key); }

		// ---- reset ----

		public static void Reset(bool clearRegistrations)
		{
			foreach (GameObject go in s_Objects.ToArray())
				if (!go.m_Destroyed && go.transform.m_Parent == null && (clearRegistrations || !go.m_IsAsset)) DestroyNow(go);
			s_Objects.RemoveAll(go => go.m_Destroyed);
			s_Behaviours.RemoveAll(mb => mb.m_Destroyed);
			s_PendingStart.Clear();
			s_Coroutines.Clear();
			s_PendingDestroy.Clear();
			s_Invokes.Clear();
			s_PendingLoads.Clear();
			if (clearRegistrations)
			{
				s_Scenes.Clear();
				s_Prefabs.Clear();
			}
			Time.ResetTime();
			Physics.ResetTriggers();
			Input.ResetInput();
			lock (Log) Log.Clear();
			lock (Exceptions) Exceptions.Clear();
			LoadedScenes.Clear();
			OpenedUrls.Clear();
			Screenshots.Clear();
			PlayedSounds.Clear();
			QuitRequested = false;
			ActiveScene = "";
			PlayerPrefs.Unload();
			Resources.ClearCache();
		}

		internal static void WriteLog(string line)
		{
			lock (Log) Log.Add(line);
			if (EchoLog) Console.WriteLine(line);
		}
	}
}
