// Stand-in for Unity's object model (UnityEngine.Object, GameObject, Component, Behaviour, MonoBehaviour):
// plain C# objects, no rendering. The frame loop that drives them is in Engine.cs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine {
	/// <summary>
	/// Unity makes == null true for a destroyed object; this stub keeps C#'s reference equality, so
	/// a destroyed object still compares non-null.
	/// </summary>
	public class Object {
		string objectName;
		public virtual string name { get => objectName; set => objectName = value; }

		public override string ToString() => name + " (" + GetType().Name + ")";

		public static T Instantiate<T>(T original) where T : Object {
			var map = new Dictionary<Object, Object>();
			GameObject copy = CopyTree(original as GameObject, map);
			foreach (var pair in map) {
				if (pair.Key is Component from && !(from is Transform))
					CopyFields(from, (Component)pair.Value, map);
			}
			copy.name = original.name + "(Clone)";
			if (copy.activeSelf) copy.Enable();
			return copy as T;
		}

		/// <summary>
		/// The rotation is ignored here; Unity applies it to the copy.
		/// </summary>
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object {
			T copy = Instantiate(original);
			(copy as GameObject).transform.position = position;
			return copy;
		}

		static GameObject CopyTree(GameObject from, Dictionary<Object, Object> map) {
			var to = new GameObject(from.name);
			to.active = from.active;
			Transform ft = from.transform, tt = to.transform;
			tt.localPosition = ft.localPosition;
			tt.localScale = ft.localScale;
			map[from] = to;
			map[ft] = tt;
			foreach (Component c in from.components) {
				if (c is Transform) continue;
				map[c] = to.Add(c.GetType());
			}
			foreach (Transform child in ft) {
				CopyTree(child.gameObject, map).transform.SetParent(tt, false);
			}
			return to;
		}

		// Field values are copied; a field that points into the copied tree points at the copy.
		static void CopyFields(Component from, Component to, Dictionary<Object, Object> map) {
			for (Type t = from.GetType(); t != typeof(MonoBehaviour) && t != typeof(Component); t = t.BaseType) {
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					object value = f.GetValue(from);
					if (value is Object o && map.TryGetValue(o, out Object copy)) value = copy;
					f.SetValue(to, value);
				}
			}
			if (from is Behaviour b) ((Behaviour)to).enabled = b.enabled;
		}

		// Takes effect at the end of the frame.
		public static void Destroy(Object obj, float t = 0f) {
			// Only GameObjects are removed when the queue runs; Unity also destroys a single
			// component.
			if (obj != null) Engine.destroyQueue.Add((obj, Engine.now + t));
		}
	}

	public class GameObject : Object {
		internal List<Component> components = new List<Component>();
		internal bool active = true;
		internal bool destroyed;
		public Transform transform { get; }

		public GameObject(string name) {
			this.name = name;
			transform = (Transform)Add(typeof(RectTransform));
			Engine.objects.Add(this);
		}

		public bool activeSelf => active;
		public bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

		/// <summary>
		/// Unity sends OnDisable when an object is deactivated; this stub sends nothing.
		/// </summary>
		public void SetActive(bool value) {
			if (active == value) return;
			active = value;
			if (value && activeInHierarchy) Enable();
		}

		// OnEnable for every enabled script of this tree that is active.
		internal void Enable() {
			if (!active) return;
			foreach (Component c in components.ToArray()) {
				if (c is MonoBehaviour b && b.enabled) Engine.Call(b, "OnEnable");
			}
			foreach (Transform child in transform) child.gameObject.Enable();
		}

		public T GetComponent<T>() {
			foreach (Component c in components) {
				if (c is T t) return t;
			}
			return default;
		}

		public T[] GetComponents<T>() => components.FindAll(c => c is T).ConvertAll(c => (T)(object)c).ToArray();

		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

		/// <summary>
		/// Unity calls Awake before OnEnable; this stub never calls Awake.
		/// </summary>
		public Component AddComponent(Type type) {
			Component c = Add(type);
			if (c is MonoBehaviour b && activeInHierarchy) Engine.Call(b, "OnEnable");
			return c;
		}

		internal Component Add(Type type) {
			var c = (Component)Activator.CreateInstance(type);
			c.gameObject = this;
			components.Add(c);
			if (c is MonoBehaviour b) Engine.behaviours.Add(b);
			return c;
		}
	}

	public class Component : Object {
		public GameObject gameObject { get; internal set; }
		public Transform transform => gameObject.transform;
		public override string name { get => gameObject.name; set => gameObject.name = value; }
		public T GetComponent<T>() => gameObject.GetComponent<T>();
	}

	public class Behaviour : Component {
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour {
		internal bool started;

		public Coroutine StartCoroutine(IEnumerator routine) => Engine.Run(this, routine);

		public Coroutine StartCoroutine(string methodName) {
			MethodInfo m = GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			return StartCoroutine((IEnumerator)m.Invoke(this, null));
		}

		public static void print(object message) => Debug.Log(message);
	}

	public class Coroutine {
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal double resumeAt;
		internal int resumeFrame;
	}

	public class WaitForSeconds {
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}
}
