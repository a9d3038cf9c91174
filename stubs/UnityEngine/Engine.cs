// Plain stand-in for Unity's engine: objects, components, behaviours and the frame loop that the
// host drives one frame at a time. It renders nothing and plays no sound.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		public string name;
	}

	public class Component : Object
	{
		public GameObject gameObject;

		public T GetComponent<T> () where T : Component
		{
			return gameObject.GetComponent<T> ();
		}

		public Component GetComponent (Type type)
		{
			return gameObject.GetComponent (type);
		}
	}

	public class Behaviour : Component
	{
		/// <summary>
		/// A plain field here, where setting it in Unity calls OnEnable or OnDisable.
		/// </summary>
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool started;
		internal int depth;

		public void Invoke (string methodName, float time)
		{
			Host.invokes.Add ((this, methodName, Host.time + time));
		}

		public void StartCoroutine (IEnumerator routine)
		{
			if (routine.MoveNext ()) {
				Host.coroutines.Add (routine);
			}
		}

		// Calls a message by name, private or public, as Unity does; an argument only where the method takes one.
		internal void Send (string message, params object[] args)
		{
			MethodInfo method = GetType ().GetMethod (message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			if (method != null) {
				method.Invoke (this, method.GetParameters ().Length == 0 ? null : args);
			}
		}
	}

	public class GameObject : Object
	{
		internal List<Component> components = new List<Component> ();

		public bool activeSelf { get; private set; } = true;

		public GameObject (string name)
		{
			this.name = name;
			Host.objects.Add (this);
		}

		/// <summary>
		/// Only the flag changes: Unity calls OnEnable or OnDisable on the object's behaviours,
		/// while here Host.Frame sends OnEnable just once, together with Start.
		/// </summary>
		public void SetActive (bool value)
		{
			activeSelf = value;
		}

		public T AddComponent<T> () where T : Component, new()
		{
			// Unity calls Awake and OnEnable at once on an active object; here the component gets
			// no call until the next Host.Frame starts it, and Awake is never sent.
			T component = new T ();
			component.gameObject = this;
			components.Add (component);
			return component;
		}

		public T GetComponent<T> () where T : Component
		{
			return (T)GetComponent (typeof(T));
		}

		public Component GetComponent (Type type)
		{
			return components.Find (c => type.IsInstanceOfType (c));
		}

		public static GameObject Find (string name)
		{
			return Host.objects.Find (o => o.activeSelf && o.name == name);
		}
	}

	public record Control (string kind, string style, string text, Rect rect);

	// The host's side of the stand-in: the scenes' builders, the current scene, the input of the
	// next frame, and what the last GUI pass drew.
	public static class Host
	{
		public static Dictionary<string, Action> scenes = new Dictionary<string, Action> ();
		public static List<GameObject> objects = new List<GameObject> ();
		public static List<Control> controls = new List<Control> ();
		public static HashSet<string> pressed = new HashSet<string> ();
		public static bool quit;
		internal static float time;
		internal static Vector2? click;
		internal static AsyncOperation loading;
		internal static List<(MonoBehaviour target, string method, float due)> invokes = new List<(MonoBehaviour, string, float)> ();
		internal static List<IEnumerator> coroutines = new List<IEnumerator> ();

		public static void LoadScene (string name)
		{
			objects = new List<GameObject> ();
			invokes.Clear ();
			coroutines.Clear ();
			loading = null;
			if (scenes.ContainsKey (name)) {
				scenes [name] ();
			}
			Console.WriteLine ("Loaded scene " + name);
		}

		static List<MonoBehaviour> Behaviours ()
		{
			return objects.Where (o => o.activeSelf).SelectMany (o => o.components).OfType<MonoBehaviour> ().Where (b => b.enabled).ToList ();
		}

		// Clicks the centre of control n of the last GUI pass in the next frame.
		public static void Click (int n)
		{
			Rect r = controls [n].rect;
			click = new Vector2 (r.x + r.width / 2f, r.y + r.height / 2f);
		}

		public static void Pause (bool isPause)
		{
			foreach (MonoBehaviour b in Behaviours ()) {
				b.Send ("OnApplicationPause", isPause);
				b.Send ("OnApplicationFocus", !isPause);
			}
		}

		public static void Frame (float deltaTime)
		{
			Time.deltaTime = deltaTime;
			time += deltaTime;
			foreach (MonoBehaviour b in Behaviours ().Where (b => !b.started)) {
				b.started = true;
				b.Send ("OnEnable");
				b.Send ("Start");
			}
			foreach (MonoBehaviour b in Behaviours ()) {
				b.Send ("Update");
			}
			foreach (var call in invokes.Where (c => c.due <= time).ToList ()) {
				invokes.Remove (call);
				call.target.Send (call.method);
			}
			foreach (IEnumerator routine in coroutines.ToList ()) {
				WWW www = routine.Current as WWW;
				if ((www == null || www.isDone) && !routine.MoveNext ()) {
					coroutines.Remove (routine);
				}
			}
			if (loading != null) {
				loading.Step ();
			}
			controls.Clear ();
			foreach (MonoBehaviour b in Behaviours ().Where (b => b.started).OrderBy (b => b.depth)) {
				GUI.depth = 0;
				b.Send ("OnGUI");
				b.depth = GUI.depth;
			}
			click = null;
			pressed.Clear ();
		}
	}
}
