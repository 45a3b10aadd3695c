// Stand-in for the Unity 3.x engine: Time, Screen, Application, PlayerPrefs, Debug, GUI and yield instructions.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
	public static class Time {
		internal static double gameTime;
		internal static double realTime;
		private static float scale = 1;

		public static float time { get { return (float)gameTime; } }
		public static float deltaTime { get; internal set; }
		public static float realtimeSinceStartup { get { return (float)realTime; } }
		public static int frameCount { get; internal set; }

		public static float timeScale {
			get { return scale; }
			set { scale = value; }
		}
	}

	public static class Screen {
		public static int width { get { return 960; } }
		public static int height { get { return 640; } }
	}

	public enum RuntimePlatform {
		IPhonePlayer,
		Android
	}

	public static class Application {
		public static RuntimePlatform platform {
			get { return Engine.platform; }
		}

		public static int loadedLevel { get; internal set; }

		// Takes effect at the end of the frame.
		public static void LoadLevel(int index) {
			Engine.pendingLevel = index;
		}

		public static void OpenURL(string url) {
			Engine.Print("OpenURL: " + url);
		}
	}

	// Kept in a JSON file of strings, "PlayerPrefs.json" in the working folder unless path is set first.
	public static class PlayerPrefs {
		public static string path = "PlayerPrefs.json";
		// Engine.Reset drops it, so the file is read again.
		internal static Dictionary<string, string> values;
		private static string loadedPath;

		private static Dictionary<string, string> Values {
			get {
				if(values == null || loadedPath != path)
				{
					loadedPath = path;
					values = null;
					if(File.Exists(path))
						values = JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(path));
					if(values == null)
						values = new Dictionary<string, string>();
				}
				return values;
			}
		}

		public static string GetString(string key) {
			string value;
			if(Values.TryGetValue(key, out value))
				return value;
			return "";
		}

		public static void SetString(string key, string value) {
			Values[key] = value;
			Save();
		}

		public static void Save() {
			File.WriteAllText(path, JsonSerializer.Serialize(Values));
		}
	}

	public static class Debug {
		public static void Log(object message) {
			Engine.Print(message != null ? message.ToString() : "Null");
		}
	}

	// Immediate mode GUI: a label prints its text when what its rect shows changes.
	public static class GUI {
		private static List<Vector2> groups = new List<Vector2>();
		private static Dictionary<Rect, string> shown = new Dictionary<Rect, string>();

		public static void BeginGroup(Rect position) {
			Vector2 offset = Offset();
			groups.Add(new Vector2(offset.x + position.x, offset.y + position.y));
		}

		public static void EndGroup() {
			if(groups.Count > 0)
				groups.RemoveAt(groups.Count - 1);
		}

		public static void Label(Rect position, string text) {
			Vector2 offset = Offset();
			Rect at = new Rect(position.x + offset.x, position.y + offset.y, position.width, position.height);
			string old;
			if(shown.TryGetValue(at, out old) && old == text)
				return;
			shown[at] = text;
			if(!string.IsNullOrEmpty(text))
				Engine.Print(text);
		}

		private static Vector2 Offset() {
			return groups.Count > 0 ? groups[groups.Count - 1] : new Vector2(0, 0);
		}

		internal static void Reset() {
			groups.Clear();
			shown.Clear();
		}
	}

	public class YieldInstruction {
	}

	public class WaitForSeconds : YieldInstruction {
		internal float seconds;

		public WaitForSeconds(float seconds) {
			this.seconds = seconds;
		}
	}

	public class Coroutine : YieldInstruction {
		internal MonoBehaviour owner;
		internal System.Collections.IEnumerator routine;
		// The frame and game time the routine may resume at.
		internal int resumeFrame;
		internal double resumeTime;
	}
}
