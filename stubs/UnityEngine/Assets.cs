// Stand-in for Unity's assets and saved data: Sprite, TextAsset, Resources (the files of Resources/ beside
// the program), JsonUtility (System.Text.Json with public fields), PlayerPrefs (in memory for the run),
// Camera, Animator, Animation (they keep the name they are given; animating is the renderer's part),
// and the inspector attributes.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine {
	public class Sprite : Object { }

	public class TextAsset : Object {
		public string text;
		public override string ToString() => text;
	}

	public static class Resources {
		public static Object Load(string path) {
			string dir = Path.Combine(AppContext.BaseDirectory, "Resources");
			string[] files = Directory.GetFiles(dir, path + ".*");
			return files.Length == 0 ? null : new TextAsset { name = path, text = File.ReadAllText(files[0]) };
		}
	}

	public static class JsonUtility {
		static JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };
		public static T FromJson<T>(string json) => JsonSerializer.Deserialize<T>(json, options);
		public static string ToJson(object obj) => JsonSerializer.Serialize(obj, obj.GetType(), options);
	}

	public static class PlayerPrefs {
		static Dictionary<string, object> saved = new Dictionary<string, object>();

		public static int GetInt(string key) => saved.TryGetValue(key, out object v) && v is int i ? i : 0;
		public static string GetString(string key) => saved.TryGetValue(key, out object v) && v is string s ? s : "";
		public static void SetInt(string key, int value) => saved[key] = value;
		public static void SetString(string key, string value) => saved[key] = value;
		public static void DeleteAll() => saved.Clear();
	}

	public class Camera : Behaviour {
		// The live object that holds a Camera.
		public static Camera main {
			get {
				foreach (GameObject o in Engine.objects) {
					Camera c = o.GetComponent<Camera>();
					if (c != null && o.activeInHierarchy) return c;
				}
				return null;
			}
		}

		public Vector3 ScreenToViewportPoint(Vector3 position) => new Vector3(position.x / 1080, position.y / 1920, position.z);
	}

	public class Animator : Behaviour {
		public string trigger;
		public void SetTrigger(string name) => trigger = name;
	}

	public class Animation : Behaviour {
		public string playing;
		public void Play(string animation) => playing = animation;
	}

	public class HeaderAttribute : Attribute {
		public HeaderAttribute(string header) { }
	}

	public class SpaceAttribute : Attribute { }
}
