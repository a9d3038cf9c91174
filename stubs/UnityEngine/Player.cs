// Plain stand-in for Unity's engine: the player's services (scenes, input, time, screen, sound,
// resources, saved preferences, logging and web requests) as far as the project calls them.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
	public enum RuntimePlatform { LinuxPlayer, Android }

	public enum KeyCode { Escape }

	public static class Application
	{
		public static RuntimePlatform platform = RuntimePlatform.LinuxPlayer;

		public static void LoadLevel (string name)
		{
			Host.LoadScene (name);
		}

		public static AsyncOperation LoadLevelAsync (string name)
		{
			return Host.loading = new AsyncOperation { scene = name };
		}

		public static void OpenURL (string url)
		{
			Console.WriteLine ("OpenURL " + url);
		}

		public static void Quit ()
		{
			Host.quit = true;
		}
	}

	// Its progress rises with the frames to 0.9; the scene loads once activation is allowed.
	public class AsyncOperation
	{
		internal string scene;
		public float progress;
		public bool allowSceneActivation = true;

		internal void Step ()
		{
			progress = Math.Min (0.9f, progress + 0.1f);
			if (allowSceneActivation && progress >= 0.9f) {
				Host.LoadScene (scene);
			}
		}
	}

	public static class Input
	{
		public static bool GetKeyDown (KeyCode key)
		{
			return Host.pressed.Contains (key.ToString ());
		}

		public static bool GetButtonDown (string buttonName)
		{
			return Host.pressed.Contains (buttonName);
		}
	}

	public static class Time
	{
		public static float deltaTime;
	}

	public static class Screen
	{
		public static int width = 800;
		public static int height = 480;
	}

	public static class Mathf
	{
		public static int RoundToInt (float f)
		{
			return (int)Math.Round (f);
		}

		public static float Floor (float f)
		{
			return (float)Math.Floor (f);
		}
	}

	public static class Debug
	{
		public static void Log (object message)
		{
			Console.WriteLine (message);
		}
	}

	public class Renderer : Component
	{
		public bool enabled = true;
	}

	public class AudioSource : Behaviour
	{
		public bool isPlaying;
		public float time;

		public void Play ()
		{
			isPlaying = true;
		}

		public void Stop ()
		{
			isPlaying = false;
		}
	}

	public class AudioListener : Behaviour
	{
		public static bool pause;
	}

	// Resources/<path>.png is a Texture2D, Resources/<path>.guiskin a skin of one style a line.
	public static class Resources
	{
		static Dictionary<string, Object> loaded = new Dictionary<string, Object> ();

		public static Object Load (string path)
		{
			if (!loaded.ContainsKey (path)) {
				string file = Path.Combine (AppContext.BaseDirectory, "Resources", path);
				if (File.Exists (file + ".png")) {
					loaded [path] = new Texture2D { name = path };
				} else if (File.Exists (file + ".guiskin")) {
					GUISkin skin = new GUISkin { name = path };
					foreach (string style in File.ReadAllLines (file + ".guiskin").Where (l => l.Length > 0)) {
						skin.styles [style] = new GUIStyle { name = style };
					}
					loaded [path] = skin;
				} else {
					return null;
				}
			}
			return loaded [path];
		}
	}

	// Kept in playerprefs.txt beside the program, one key=value a line, so that they last from one start to the next.
	public static class PlayerPrefs
	{
		static string file = Path.Combine (AppContext.BaseDirectory, "playerprefs.txt");
		static Dictionary<string, int> values = File.Exists (file) ? File.ReadAllLines (file).Select (l => l.Split ('=')).ToDictionary (kv => kv [0], kv => int.Parse (kv [1])) : new Dictionary<string, int> ();

		static void Save ()
		{
			File.WriteAllLines (file, values.Select (kv => kv.Key + "=" + kv.Value));
		}

		public static int GetInt (string key, int defaultValue)
		{
			return values.ContainsKey (key) ? values [key] : defaultValue;
		}

		public static void SetInt (string key, int value)
		{
			values [key] = value;
			Save ();
		}

		public static void DeleteAll ()
		{
			values.Clear ();
			Save ();
		}
	}

	// A real HTTP GET, started when it is made; done when the answer or the failure comes.
	public class WWW
	{
		static HttpClient client = new HttpClient ();
		Task<HttpResponseMessage> request;

		public WWW (string url)
		{
			request = client.GetAsync (url);
		}

		public bool isDone { get { return request.IsCompleted; } }

		public string error {
			get {
				if (!request.IsCompleted) {
					return null;
				}
				try {
					return request.Result.IsSuccessStatusCode ? null : (int)request.Result.StatusCode + " " + request.Result.ReasonPhrase;
				} catch (AggregateException e) {
					return e.InnerException.Message;
				}
			}
		}
	}
}
