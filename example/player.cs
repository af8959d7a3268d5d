// Unity's input and frame loop, done by the example: typed lines become a player's clicks, drags and keys;
// after each line a few seconds of frames run and every Text whose text changed is printed by its path.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class player {
	public const float frameTime = 1 / 30f;
	static Dictionary<Text, string> texts = new Dictionary<Text, string>();
	static Dictionary<GameObject, bool> states = new Dictionary<GameObject, bool>();

	public static void Start() {
		scenes.Register();
		SceneManager.LoadScene("Menu");
		Frames(1);
		Look(true);
	}

	public static void Frames(float seconds) {
		for (float t = 0; t < seconds; t += frameTime) Engine.Frame(frameTime);
	}

	// NAME [N] | OBJECT NAME [N] | drag FROM TO | hold FROM | esc; an empty line only lets time pass.
	public static void Run(string line) {
		string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		int n = words.Length > 1 && int.TryParse(words[^1], out int last) ? last : 0;
		bool done = true;
		if (words.Length == 0) { }
		else if (words[0] == "esc") Input.Press(KeyCode.Escape);
		else if (words[0] == "drag") Drag(Card(words[1]), Find(words[2]));
		else if (words[0] == "hold") Hold(Card(words[1]));
		else if (words.Length > 1 && Find(words[0]) != null) done = Send(Find(words[0]), words[1], n);
		else done = Press(words[0], n);
		if (!done) Console.WriteLine("? no script here has " + line);
		Frames(3);
		Look(true);
	}

	public static GameObject Find(string name) => Engine.objects.Find(o => o.name == name);

	// The card in a hand or slot.
	public static GameObject Card(string place) {
		foreach (Transform child in Find(place).transform) {
			if (child.GetComponent<cardBehaviour>() != null) return child.gameObject;
		}
		throw new ArgumentException("no card in " + place);
	}

	public static void Drag(GameObject card, GameObject slot) {
		Send(card, "Click");
		Frames(frameTime);
		Send(card, "Drag");
		Frames(frameTime);
		Send(slot, "Hover");
		Frames(frameTime);
		Send(card, "Unclick");
	}

	public static void Hold(GameObject card) {
		Send(card, "Click");
		Frames(1);
		Send(card, "Unclick");
	}

	// A button: every script of the scene's active objects that has the public method.
	public static bool Press(string method, int n) {
		bool found = false;
		foreach (GameObject o in Engine.objects.ToArray()) {
			if (o.activeInHierarchy) found |= Send(o, method, n);
		}
		return found;
	}

	// Calls the method on the object's own scripts, with N for an int and a pointer moved by (0, N).
	public static bool Send(GameObject target, string method, int n = 0) {
		bool found = false;
		foreach (MonoBehaviour script in target.GetComponents<MonoBehaviour>()) {
			MethodInfo m = script.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public);
			if (m == null || m.DeclaringType.Assembly == typeof(GameObject).Assembly) continue;
			found = true;
			try {
				m.Invoke(script, Array.ConvertAll(m.GetParameters(), p => p.ParameterType == typeof(int) ? n : (object)new PointerEventData { delta = new Vector2(0, n) }));
			}
			catch (TargetInvocationException e) {
				Debug.LogError(e.InnerException);
			}
		}
		return found;
	}

	public static void Look(bool print) {
		var now = new Dictionary<Text, string>();
		var active = new Dictionary<GameObject, bool>();
		foreach (GameObject o in Engine.objects) {
			if (print && states.TryGetValue(o, out bool was) && was != o.activeSelf) Console.WriteLine("  " + Path(o) + (o.activeSelf ? " shown" : " hidden"));
			active[o] = o.activeSelf;
			Text t = o.GetComponent<Text>();
			if (t == null) continue;
			string line = Path(o) + ": " + t.text;
			if (print && texts.GetValueOrDefault(t, Path(o) + ": ") != line) Console.WriteLine("  " + line);
			now[t] = line;
		}
		texts = now;
		states = active;
	}

	static string Path(GameObject o) {
		string path = o.name;
		for (Transform t = o.transform.parent; t != null && t.parent != null; t = t.parent) path = t.name + "/" + path;
		return path;
	}
}
