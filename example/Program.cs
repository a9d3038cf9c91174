/*
 * Runs the menu as a console program. RegisterScenes stores a builder for the "Menu" scene, and
 * Main loads that scene, runs one frame so its behaviours start and draw, then prints the screen.
 * After that, each input line becomes host input, then one or more frames, then a fresh printout,
 * until the game sets Host.quit or input ends. PrintScreen lists which panels are found active,
 * which backgrounds are enabled, the music state, and every control recorded by the last GUI pass,
 * numbered so that "click N" can name one.
 */
using UnityEngine;
using System;
using System.Linq;

///<summary>
/// The host's part: builds the "Menu" scene as Unity's scene would hold it, then runs frames on
/// the commands read from standard input and prints the screen after each.
/// </summary>
public class Program
{
	static string[] panels = { "Menu1", "Select", "Option", "Loading", "Credit" };

	public static void RegisterScenes ()
	{
		// Host.LoadScene runs this after it has replaced Host.objects, and each GameObject
		// constructor adds itself there, so everything built here forms the new scene.
		Host.scenes ["Menu"] = delegate {
			GameObject menu = new GameObject ("Menu");
			menu.AddComponent<AudioSource> ();
			menu.AddComponent<Menu> ();
			foreach (string panel in panels) {
				new GameObject (panel);
			}
			new GameObject ("Background0").AddComponent<GUITexture> ();
			new GameObject ("Background1").AddComponent<GUITexture> ();
			new GameObject ("Retourbt").AddComponent<RetourButton> ();
			new GameObject ("SimpleDiag").AddComponent<SimpleDiag> ();
			new GameObject ("ClicButton").AddComponent<AudioSource> ();
			new GameObject ("m1out").AddComponent<Renderer> ();
		};
	}

	// Frames at 30 a second, in real time as on the device.
	static void Frames (float seconds)
	{
		// The Max with 1 makes "wait 0", and the Frames(0f) after each command, still run one
		// frame; "wait 0.5" gives 15 frames.
		for (int i = 0; i < Math.Max (1, Mathf.RoundToInt (seconds * 30f)); i++) {
			Host.Frame (1f / 30f);
			System.Threading.Thread.Sleep (1000 / 30);
		}
	}

	static void PrintScreen ()
	{
		GameObject music = GameObject.Find ("Menu");
		Console.WriteLine ("panels: " + string.Join (" ", panels.Where (p => GameObject.Find (p) != null))
			+ " | background: " + string.Join (" ", new string[] { "Background0", "Background1" }.Where (b => GameObject.Find (b) != null && ((GUITexture)GameObject.Find (b).GetComponent (typeof(GUITexture))).enabled))
			+ " | music: " + (music != null && ((AudioSource)music.GetComponent (typeof(AudioSource))).isPlaying ? "playing" : "stopped")
			+ " | listener paused: " + AudioListener.pause);
		for (int i = 0; i < Host.controls.Count; i++) {
			Control c = Host.controls [i];
			Console.WriteLine (string.Format ("{0,3} {1} {2} \"{3}\" {4:0},{5:0} {6:0}x{7:0}", i, c.kind, c.style, c.text, c.rect.x, c.rect.y, c.rect.width, c.rect.height));
		}
	}

	static void Main ()
	{
		RegisterScenes ();
		Application.LoadLevel ("Menu");
		Frames (0f);
		PrintScreen ();
		string line;
		while (!Host.quit && (line = Console.ReadLine ()) != null) {
			string[] words = line.Trim ().Split (' ');
			// An index not below the count of controls recorded in the last pass falls through to
			// the help text.
			if (words [0] == "click" && words.Length == 2 && int.Parse (words [1]) < Host.controls.Count) {
				Host.Click (int.Parse (words [1]));
				Frames (0f);
			} else if (words [0] == "escape") {
				// Both names go into the pressed set, whichever the game polls; Host.Frame clears
				// them at the end of the frame.
				Host.pressed.Add ("Escape");
				Host.pressed.Add ("Back");
				Frames (0f);
			} else if (words [0] == "wait" && words.Length == 2) {
				Frames (float.Parse (words [1], System.Globalization.CultureInfo.InvariantCulture));
			} else if (words [0] == "pause" || words [0] == "resume") {
				// No frame runs here; the behaviours get OnApplicationPause and OnApplicationFocus
				// at once, and the screen is still printed.
				Host.Pause (words [0] == "pause");
			} else {
				Console.WriteLine ("commands: click N, escape, wait S, pause, resume");
				// Skips the printout, so an unknown command shows only the help line.
				continue;
			}
			PrintScreen ();
		}
	}
}
