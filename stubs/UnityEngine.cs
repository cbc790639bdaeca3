// A plain stand-in for the Unity engine, not the engine itself: only the members that src/ and
// example/ call. Host runs the frames; in place of rendering it keeps what each OnGUI drew, and it
// keeps the host effects (sound played, URL opened, level loaded, quit) in one list.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Host
	{
		public static readonly List<GameObject> Scene = new();
		public static readonly List<(string name, Rect rect, bool enabled)> Drawn = new();
		public static readonly List<string> Effects = new();
		// The click (in GUI pixels) and the key released that the next frame handles.
		public static Vector2? Click;
		public static KeyCode? Key;
		internal static float Now;

		public static void Frame(float seconds = 0.02f)
		{
			Time.deltaTime = seconds * Time.timeScale;
			Now += Time.deltaTime;
			Drawn.Clear();
			foreach (var behaviour in Scene.ToArray().SelectMany(o => o.components).OfType<MonoBehaviour>().ToArray())
				behaviour.Tick();
			Click = null;
			Key = null;
		}
	}

	public class Object { public string name; }
	public class Texture : Object { public int width, height; }
	public class Texture2D : Texture { }
	public class AudioClip : Object { }
	public class GUIStyle { public string name; }
	public class WaitForSeconds
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}
	public enum KeyCode { Escape }

	public class GameObject : Object
	{
		internal readonly List<Component> components = new();
		public GameObject(string name) { this.name = name; Host.Scene.Add(this); }
		public T AddComponent<T>() where T : Component, new()
		{
			var component = new T { gameObject = this };
			components.Add(component);
			return component;
		}
		public T GetComponent<T>() where T : Component => components.OfType<T>().FirstOrDefault();
		public static GameObject Find(string name) => Host.Scene.Find(o => o.name == name);
	}

	public class Component : Object
	{
		public GameObject gameObject;
		public T GetComponent<T>() where T : Component => gameObject.GetComponent<T>();
	}

	public class AudioSource : Component
	{
		public bool mute;
		public void PlayOneShot(AudioClip clip) { if (!mute) Host.Effects.Add("played " + clip.name); }
	}

	public class MonoBehaviour : Component
	{
		bool started;
		readonly List<(IEnumerator routine, float at)> routines = new();
		readonly List<(string method, float at, float rate)> timers = new();

		public void StartCoroutine(IEnumerator routine)
		{
			if (routine.MoveNext()) routines.Add((routine, Host.Now + ((routine.Current as WaitForSeconds)?.seconds ?? 0)));
		}

		public void InvokeRepeating(string method, float time, float repeatRate) => timers.Add((method, Host.Now + time, repeatRate));

		void Call(string method) =>
			GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes)?.Invoke(this, null);

		internal void Tick()
		{
			if (!started) { started = true; Call("Start"); }
			Call("Update");
			for (int i = 0; i < timers.Count; i++)
				if (timers[i].at <= Host.Now)
				{
					timers[i] = (timers[i].method, timers[i].at + timers[i].rate, timers[i].rate);
					Call(timers[i].method);
				}
			foreach (var due in routines.Where(r => r.at <= Host.Now).ToArray())
			{
				routines.Remove(due);
				StartCoroutine(due.routine);
			}
			GUI.enabled = true;
			// OnGUI runs once per frame here, after Update, timers and coroutines, with no
			// separate layout and repaint passes. Unity calls OnGUI several times a frame, once
			// per GUI event.
			Call("OnGUI");
		}
	}

	public struct Vector2
	{
		public float x, y;
		public Vector2(float x, float y) { this.x = x; this.y = y; }
		public static Vector2 zero => new Vector2(0, 0);
	}

	public struct Rect
	{
		public float x, y, width, height;
		public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
		public bool Contains(Vector2 point) => point.x >= x && point.x < x + width && point.y >= y && point.y < y + height;
		public override string ToString() => $"{x:0.#} {y:0.#} {width:0.#} {height:0.#}";
	}

	public static class GUI
	{
		public static bool enabled = true;
		// Where the open group or scroll view puts (0, 0), and the screen rect it clips to.
		static Vector2 origin;
		static Rect clip = new Rect(0, 0, Screen.width, Screen.height);
		static readonly Stack<(Vector2, Rect)> open = new();

		static Rect Place(Rect rect)
		{
			float left = Math.Max(rect.x + origin.x, clip.x), top = Math.Max(rect.y + origin.y, clip.y);
			float right = Math.Min(rect.x + origin.x + rect.width, clip.x + clip.width);
			float bottom = Math.Min(rect.y + origin.y + rect.height, clip.y + clip.height);
			return new Rect(left, top, Math.Max(0, right - left), Math.Max(0, bottom - top));
		}

		static Rect Draw(Rect rect, string name)
		{
			var shown = Place(rect);
			if (shown.width > 0 && shown.height > 0) Host.Drawn.Add((name, shown, enabled));
			return shown;
		}

		static bool Pressed(Rect shown)
		{
			if (!enabled || Host.Click is not Vector2 click || !shown.Contains(click)) return false;
			Host.Click = null;
			return true;
		}

		public static void DrawTexture(Rect position, Texture image) => Draw(position, image?.name);
		public static void Box(Rect position, string text) => Draw(position, "box");
		/// <summary>
		/// Records only the style's name and ignores the text, where Unity draws the text in that
		/// style.
		/// </summary>
		public static bool Button(Rect position, string text, GUIStyle style) => Pressed(Draw(position, style.name));
		public static bool Button(Rect position, Texture image, GUIStyle style) => Pressed(Draw(position, image.name));

		public static void BeginGroup(Rect position) => BeginScrollView(position, Vector2.zero, position);
		public static void EndGroup() => (origin, clip) = open.Pop();

		/// <summary>
		/// Returns the scroll position unchanged and draws no scrollbars, unlike Unity, which lets
		/// the user drag the view and returns the new position.
		/// </summary>
		public static Vector2 BeginScrollView(Rect position, Vector2 scrollPosition, Rect viewRect)
		{
			open.Push((origin, clip));
			clip = Place(position);
			origin = new Vector2(origin.x + position.x - scrollPosition.x, origin.y + position.y - scrollPosition.y);
			return scrollPosition;
		}
		public static void EndScrollView() => EndGroup();
	}

	public static class Screen
	{
		public static int width = 1280, height = 800;
	}

	public static class Time
	{
		public static float timeScale = 1, deltaTime;
	}

	public static class Input
	{
		public static bool GetKeyUp(KeyCode key) => Host.Key == key;
	}

	public static class Mathf
	{
		public static float Lerp(float a, float b, float t) => a + (b - a) * Math.Clamp(t, 0, 1);
	}

	public static class Random
	{
		static readonly System.Random generator = new();
		public static int Range(int min, int max) => generator.Next(min, max);
	}

	// Keeps its keys in playerprefs.txt, one key=value a line, in the current folder.
	public static class PlayerPrefs
	{
		const string file = "playerprefs.txt";
		static Dictionary<string, string> Read() =>
			File.Exists(file) ? File.ReadAllLines(file).Select(l => l.Split('=', 2)).ToDictionary(p => p[0], p => p[1]) : new();
		public static string GetString(string key) => Read().GetValueOrDefault(key, string.Empty);
		public static void SetString(string key, string value)
		{
			var prefs = Read();
			prefs[key] = value;
			File.WriteAllLines(file, prefs.Select(p => p.Key + "=" + p.Value));
		}
		public static void SetInt(string key, int value) => SetString(key, value.ToString());
	}

	public static class Resources
	{
		// The asset at Resources/PATH beside the program, PATH without its file extension.
		public static Object Load(string path, Type type)
		{
			var folder = Path.Combine(AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(path));
			if (!Directory.Exists(folder) || !Directory.EnumerateFiles(folder, Path.GetFileName(path) + ".*").Any()) return null;
			// Gives a blank object of the requested type, named by the path, with none of the
			// file's content, unlike Unity, which loads the asset itself.
			var asset = (Object)Activator.CreateInstance(type);
			asset.name = path;
			return asset;
		}
	}

	public static class Application
	{
		public static void OpenURL(string url) => Host.Effects.Add("opened " + url);
		public static void Quit() => Host.Effects.Add("quit");
		public static void LoadLevel(string name)
		{
			Host.Effects.Add("loaded " + name);
			Host.Scene.Clear();
		}
	}
}
