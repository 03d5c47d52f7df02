// Stand-in for the Unity engine (UnityEngine): the frame loop that does the engine's part. Plain: the
// start or a test calls Step(); each frame sends Start, FixedUpdate, Update, LateUpdate, OnPostRender and
// OnGUI by reflection, resumes coroutines, destroys what was destroyed and loads a requested level.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public static partial class EngineLoop
	{
		internal static readonly object[] NoArgs = new object[0];
		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		private static readonly List<Object> toDestroy = new List<Object>();
		private static readonly List<AsyncOperation> loading = new List<AsyncOperation>();
		private static string levelToLoad;
		private static bool quitPending;
		private static readonly Dictionary<Type, Dictionary<string, List<MethodInfo>>> methods = new Dictionary<Type, Dictionary<string, List<MethodInfo>>>();
		private static readonly Dictionary<string, Type> types = new Dictionary<string, Type>();

		// Raised while a level loads, after the old scene is gone: build that scene's root objects here.
		public static event Action<string> SceneLoading;
		// Every Debug message: (kind: Log, Warning, Error, Exception; text).
		public static event Action<string, string> Logged;
		// Level names by index, for Application.loadedLevel and LoadLevel(int).
		public static List<string> Scenes = new List<string>();
		public static bool QuitRequested { get; private set; }
		public static string LastOpenedUrl { get; internal set; }

		// A GameObject kept out of the scene: no messages, not found; Instantiate makes scene copies of it.
		public static GameObject CreatePrefab(string name, params Type[] components)
		{
			GameObject go = new GameObject(name);
			go.isPrefab = true;
			foreach (Type type in components)
				go.AddComponent(type);
			return go;
		}

		public static void Run(int frames)
		{
			for (int i = 0; i < frames; i++)
				Step();
		}

		public static void Step()
		{
			int fixedSteps = Time.BeginFrame();
			RunStarts();
			for (int i = 0; i < fixedSteps; i++)
			{
				Time.inFixedUpdate = true;
				Each("FixedUpdate");
				Time.inFixedUpdate = false;
				Scheduler.Resume(Scheduler.Phase.AfterFixedUpdate);
			}
			Each("Update");
			NavMeshAgent.TickAll(Time.deltaTime);
			Physics.Tick();
			Scheduler.Resume(Scheduler.Phase.AfterUpdate);
			Each("LateUpdate");
			Each("OnPostRender");
			Each("OnGUI");
			Scheduler.Resume(Scheduler.Phase.EndOfFrame);
			FlushDestroy();
			if (levelToLoad != null)
				LoadPendingLevel();
			if (quitPending)
			{
				quitPending = false;
				Broadcast("OnApplicationQuit");
			}
			FlushDestroy();
			Input.EndFrame();
		}

		// Destroys everything and starts over: time, input, PlayerPrefs cache, loaded assets, scene list,
		// event handlers, network state.
		public static void Reset()
		{
			SceneLoading = null;
			Logged = null;
			foreach (GameObject go in objects.ToArray())
				if ((object)go.transform.parent == null)
					DestroyNow(go);
			objects.Clear();
			behaviours.Clear();
			toDestroy.Clear();
			loading.Clear();
			levelToLoad = null;
			quitPending = false;
			QuitRequested = false;
			LastOpenedUrl = null;
			Scenes = new List<string>();
			Scheduler.Clear();
			Time.Reset();
			Input.Reset();
			Screen.Reset();
			Application.Reset();
			PlayerPrefs.Unload();
			Resources.Clear();
			Network.ResetState();
			NavMeshAgent.All.Clear();
			Random.seed = 0;
		}

		public static void ApplicationPause(bool paused) { Broadcast("OnApplicationPause", paused); }

		public static void ApplicationFocus(bool focused) { Broadcast("OnApplicationFocus", focused); }

		// Sends a message to every MonoBehaviour on an active scene object.
		internal static void Broadcast(string message, params object[] args)
		{
			foreach (MonoBehaviour mb in behaviours.ToArray())
				if (IsLive(mb))
					Send(mb, message, args ?? NoArgs);
		}

		internal static AsyncOperation RequestLoad(string level)
		{
			levelToLoad = level;
			AsyncOperation op = new AsyncOperation();
			loading.Add(op);
			return op;
		}

		internal static void RequestQuit()
		{
			QuitRequested = true;
			quitPending = true;
		}

		private static void LoadPendingLevel()
		{
			string level = levelToLoad;
			levelToLoad = null;
			AsyncOperation[] ops = loading.ToArray();
			loading.Clear();
			foreach (GameObject go in objects.ToArray())
				if (!go.destroyed && (object)go.transform.parent == null && !go.isPrefab && !go.keepOnLoad)
					DestroyNow(go);
			Application.SetLevel(level, Scenes.IndexOf(level));
			Time.LevelLoaded();
			if (SceneLoading != null)
			{
				try
				{
					SceneLoading(level);
				}
				catch (Exception e)
				{
					Debug.LogException(e);
				}
			}
			Broadcast("OnLevelWasLoaded", Application.loadedLevel);
			foreach (AsyncOperation op in ops)
				op.isDone = true;
		}

		private static void RunStarts()
		{
			bool any = true;
			while (any)
			{
				any = false;
				foreach (MonoBehaviour mb in behaviours.ToArray())
				{
					if (mb.isOn && !mb.started && !mb.dying)
					{
						mb.started = true;
						any = true;
						Send(mb, "Start", NoArgs);
					}
				}
			}
		}

		private static void Each(string message)
		{
			foreach (MonoBehaviour mb in behaviours.ToArray())
				if (mb.isOn && mb.started && !mb.dying)
					Send(mb, message, NoArgs);
		}

		// On an active scene object and not being destroyed.
		private static bool InPlay(MonoBehaviour mb)
		{
			GameObject go = mb.m_gameObject;
			return !mb.dying && !mb.destroyed && (object)go != null && go.activeInHierarchy && go.InScene;
		}

		internal static bool IsLive(MonoBehaviour mb) { return mb.awoken && InPlay(mb); }

		// Sends Awake, OnEnable or OnDisable as the behaviour's state now asks; stops its coroutines
		// when its object went inactive.
		internal static void Refresh(MonoBehaviour mb)
		{
			if (!mb.awoken && InPlay(mb))
			{
				mb.awoken = true;
				Send(mb, "Awake", NoArgs);
			}
			bool live = IsLive(mb);
			bool on = live && mb.m_enabled;
			if (on && !mb.isOn)
			{
				mb.isOn = true;
				Send(mb, "OnEnable", NoArgs);
			}
			else if (!on && mb.isOn)
			{
				mb.isOn = false;
				Send(mb, "OnDisable", NoArgs);
			}
			if (!live)
				Scheduler.StopAll(mb);
		}

		internal static void RefreshTree(GameObject go)
		{
			foreach (Component c in go.components.ToArray())
				if (c is MonoBehaviour)
					Refresh((MonoBehaviour)c);
			foreach (Transform child in go.transform.children.ToArray())
				RefreshTree(child.gameObject);
		}

		internal static void SendMessage(GameObject[] targets, string methodName, object value, SendMessageOptions options)
		{
			bool received = false;
			object[] args = new object[] { value };
			foreach (GameObject go in targets)
			{
				if (!go.activeInHierarchy)
					continue;
				foreach (Component c in go.components.ToArray())
					if (c is MonoBehaviour && !c.dying && !c.destroyed && Send(c, methodName, args))
						received = true;
			}
			if (!received && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}

		// Calls the named method (any access, inherited too) if the target has it; an exception it
		// throws is logged. A method returning IEnumerator runs as a coroutine. False if there is none.
		internal static bool Send(Object target, string name, object[] args)
		{
			MethodInfo method = FindMethod(target.GetType(), name, args.Length);
			if ((object)method == null)
				return false;
			try
			{
				object[] callArgs = method.GetParameters().Length == 0 ? null : args;
				object result = method.Invoke(target, BindingFlags.DoNotWrapExceptions, null, callArgs, null);
				if (result is IEnumerator && target is MonoBehaviour)
					((MonoBehaviour)target).StartCoroutine((IEnumerator)result);
			}
			catch (Exception e)
			{
				Debug.LogException(e);
			}
			return true;
		}

		// One taking argCount arguments, else (when given arguments) one taking none.
		private static MethodInfo FindMethod(Type type, string name, int argCount)
		{
			Dictionary<string, List<MethodInfo>> byName;
			if (!methods.TryGetValue(type, out byName))
			{
				byName = new Dictionary<string, List<MethodInfo>>();
				for (Type t = type; (object)t != null && t != typeof(object) && !IsCore(t); t = t.BaseType)
				{
					foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					{
						if (m.IsGenericMethodDefinition)
							continue;
						List<MethodInfo> list;
						if (!byName.TryGetValue(m.Name, out list))
						{
							list = new List<MethodInfo>();
							byName[m.Name] = list;
						}
						list.Add(m);
					}
				}
				methods[type] = byName;
			}
			List<MethodInfo> found;
			if (!byName.TryGetValue(name, out found))
				return null;
			foreach (MethodInfo m in found)
				if (m.GetParameters().Length == argCount)
					return m;
			foreach (MethodInfo m in found)
				if (m.GetParameters().Length == 0)
					return m;
			return null;
		}

		// The engine's own base classes, where messages and copied fields stop.
		internal static bool IsCore(Type t)
		{
			return t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour) || t == typeof(ScriptableObject);
		}

		internal static void DestroyLater(Object obj)
		{
			if ((object)obj != null && !obj.destroyed && !toDestroy.Contains(obj))
				toDestroy.Add(obj);
		}

		private static void FlushDestroy()
		{
			while (toDestroy.Count > 0)
			{
				Object[] batch = toDestroy.ToArray();
				toDestroy.Clear();
				foreach (Object obj in batch)
					DestroyNow(obj);
			}
		}

		internal static void DestroyNow(Object obj)
		{
			if ((object)obj == null || obj.destroyed || obj.dying)
				return;
			if (obj is GameObject)
				DestroyGameObject((GameObject)obj);
			else if (obj is Transform)
				Debug.LogError("Can't destroy Transform component of '" + obj.name + "'.");
			else if (obj is Component)
			{
				Component c = (Component)obj;
				c.dying = true;
				if (c is MonoBehaviour)
				{
					MonoBehaviour mb = (MonoBehaviour)c;
					Refresh(mb);
					if (mb.awoken)
						Send(mb, "OnDestroy", NoArgs);
					behaviours.Remove(mb);
				}
				c.destroyed = true;
				c.gameObject.components.Remove(c);
			}
			else
				obj.destroyed = true;
		}

		// OnDisable to all of the tree, then OnDestroy, then gone.
		private static void DestroyGameObject(GameObject root)
		{
			GameObject[] tree = Array.ConvertAll(root.GetComponentsInChildren<Transform>(true), t => t.gameObject);
			foreach (GameObject go in tree)
				go.dying = true;
			RefreshTree(root);
			foreach (GameObject go in tree)
			{
				foreach (Component c in go.components.ToArray())
					if (c is MonoBehaviour && ((MonoBehaviour)c).awoken)
						Send(c, "OnDestroy", NoArgs);
			}
			foreach (GameObject go in tree)
			{
				foreach (Component c in go.components)
				{
					c.destroyed = true;
					if (c is MonoBehaviour)
						behaviours.Remove((MonoBehaviour)c);
				}
				go.destroyed = true;
				objects.Remove(go);
			}
			root.transform.SetParentKeepLocal(null);
		}

		// A type by full name, or by name in UnityEngine, from the loaded assemblies.
		internal static Type FindType(string name)
		{
			Type found;
			if (types.TryGetValue(name, out found))
				return found;
			foreach (string candidate in new string[] { name, "UnityEngine." + name })
			{
				foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
				{
					found = assembly.GetType(candidate);
					if ((object)found != null)
					{
						types[name] = found;
						return found;
					}
				}
			}
			return null;
		}

		internal static void Write(string kind, object message)
		{
			string text = message == null ? "Null" : message.ToString();
			Console.Out.WriteLine("[" + kind + "] " + text);
			Action<string, string> logged = Logged;
			if (logged != null)
				logged(kind, text);
		}
	}
}
