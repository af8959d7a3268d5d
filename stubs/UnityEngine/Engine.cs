// Stand-in for Unity's player loop, Time, Input, scenes, Application and Debug. The Engine class is for the
// host only (the example and the tests): it holds the live objects, runs one frame, and builds the scene
// that SceneManager.LoadScene asks for with the builder the host registered under that name.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine {
	public static class Engine {
		public static List<GameObject> objects = new List<GameObject>();
		public static Dictionary<string, Action> sceneBuilders = new Dictionary<string, Action>();
		internal static List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		internal static List<Coroutine> coroutines = new List<Coroutine>();
		internal static List<(Object obj, double at)> destroyQueue = new List<(Object, double)>();
		internal static string sceneToLoad;
		internal static double now;
		static int frame;
		static Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();

		// Host only: runs one frame of dt seconds: Start, Update, coroutines, then Destroy and LoadScene.
		public static void Frame(float dt) {
			frame++;
			now += dt;
			Time.deltaTime = dt;
			Time.time = (float)now;
			Input.NextFrame();
			foreach (MonoBehaviour b in behaviours.ToArray()) {
				if (!b.started && Live(b)) {
					b.started = true;
					Call(b, "Start");
				}
			}
			foreach (MonoBehaviour b in behaviours.ToArray()) {
				if (b.started && Live(b)) Call(b, "Update");
			}
			foreach (Coroutine c in coroutines.ToArray()) {
				if (c.resumeFrame <= frame && c.resumeAt <= now + 1e-6) Step(c);
			}
			foreach (var item in destroyQueue.ToArray()) {
				if (item.at > now + 1e-6) continue;
				destroyQueue.Remove(item);
				if (item.obj is GameObject go) Remove(go);
			}
			if (sceneToLoad != null) {
				string scene = sceneToLoad;
				sceneToLoad = null;
				foreach (GameObject o in objects) o.destroyed = true;
				objects.Clear();
				behaviours.Clear();
				coroutines.Clear();
				destroyQueue.Clear();
				sceneBuilders[scene]();
			}
		}

		static bool Live(MonoBehaviour b) => b.enabled && !b.gameObject.destroyed && b.gameObject.activeInHierarchy;

		static void Remove(GameObject go) {
			go.transform.SetParent(null, true);
			MarkDestroyed(go);
			objects.RemoveAll(o => o.destroyed);
			behaviours.RemoveAll(b => b.gameObject.destroyed);
		}

		static void MarkDestroyed(GameObject go) {
			go.destroyed = true;
			foreach (Transform child in go.transform) MarkDestroyed(child.gameObject);
		}

		// Calls a script's message (Start, Update, OnEnable); an exception is logged and the frame goes on.
		internal static void Call(MonoBehaviour b, string message) {
			var key = (b.GetType(), message);
			if (!messages.TryGetValue(key, out MethodInfo m)) {
				m = b.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
				messages[key] = m;
			}
			try {
				m?.Invoke(b, null);
			}
			catch (TargetInvocationException e) {
				Debug.LogError(e.InnerException);
			}
		}

		internal static Coroutine Run(MonoBehaviour owner, IEnumerator routine) {
			var c = new Coroutine { owner = owner, routine = routine };
			coroutines.Add(c);
			Step(c);
			return c;
		}

		static void Step(Coroutine c) {
			bool more = false;
			if (!c.owner.gameObject.destroyed && c.owner.gameObject.activeInHierarchy) {
				try {
					more = c.routine.MoveNext();
				}
				catch (Exception e) {
					Debug.LogError(e);
				}
			}
			if (!more) {
				coroutines.Remove(c);
				return;
			}
			c.resumeFrame = frame + 1;
			c.resumeAt = c.routine.Current is WaitForSeconds w ? now + w.seconds : 0;
		}
	}

	public static class Time {
		public static float deltaTime { get; internal set; }
		public static float time { get; internal set; }
	}

	public enum KeyCode { Escape = 27 }

	public static class Input {
		static HashSet<KeyCode> pressed = new HashSet<KeyCode>();
		static HashSet<KeyCode> down = new HashSet<KeyCode>();

		public static Vector3 mousePosition { get; }
		public static bool GetKeyDown(KeyCode key) => down.Contains(key);

		// Host only: the key reads as down in the next frame.
		public static void Press(KeyCode key) => pressed.Add(key);

		internal static void NextFrame() {
			down = pressed;
			pressed = new HashSet<KeyCode>();
		}
	}

	public enum LogType { Error, Log }

	public static class Application {
		public static string version => typeof(Application).Assembly.GetName().Version.ToString(2);
		public static event Action quitting;
		public static event LogCallback logMessageReceived;
		public delegate void LogCallback(string condition, string stackTrace, LogType type);

		public static void Quit() => quitting?.Invoke();

		internal static void Log(object message, LogType type) {
			string text = "" + message;
			(type == LogType.Error ? Console.Error : Console.Out).WriteLine(text);
			logMessageReceived?.Invoke(text, "", type);
		}
	}

	public static class Debug {
		public static void Log(object message) => Application.Log(message, LogType.Log);
		public static void LogError(object message) => Application.Log(message, LogType.Error);
	}
}

namespace UnityEngine.SceneManagement {
	public static class SceneManager {
		// At the end of the frame every object goes and the host's builder for this name builds the scene.
		public static void LoadScene(string sceneName) => Engine.sceneToLoad = sceneName;
	}
}
