using UnityEngine;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using Xunit;

[assembly: CollectionBehavior (DisableTestParallelization = true)]

// Each test starts the program afresh: Config as at a new start, the example's "Menu" scene, one frame.
public class MenuTests
{
	// Every web request goes through a listener of the test's own on loopback, which keeps the request lines.
	static ConcurrentQueue<string> requests = new ConcurrentQueue<string> ();

	/// <summary>
	/// Port 0 lets the system pick a free port, which LocalEndpoint then reports. Being static,
	/// this runs once before the first test instance is made.
	/// </summary>
	static MenuTests ()
	{
		TcpListener listener = new TcpListener (IPAddress.Loopback, 0);
		listener.Start ();
		HttpClient.DefaultProxy = new WebProxy ("http://127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port);
		Task.Run (delegate {
			while (true) {
				using (TcpClient client = listener.AcceptTcpClient ()) {
					StreamReader reader = new StreamReader (client.GetStream ());
					requests.Enqueue (reader.ReadLine ());
					// Headers are read up to the blank line, then every request gets 200 with an
					// empty body.
					while (reader.ReadLine () != "") {
					}
					client.GetStream ().Write (System.Text.Encoding.ASCII.GetBytes ("HTTP/1.1 200 OK\r\nContent-Length: 0\r\nConnection: close\r\n\r\n"));
				}
			}
		});
	}

	/// <summary>
	/// xUnit makes a new instance for each test, so this writer holds only that test's console
	/// output.
	/// </summary>
	StringWriter output = new StringWriter ();

	public MenuTests ()
	{
		System.Console.SetOut (output);
		// Clearing prefs first makes Config read only defaults in StartProgram.
		PlayerPrefs.DeleteAll ();
		StartProgram ();
	}

	// Config's static constructor runs again, as at a new start of the program.
	static unsafe void StartProgram ()
	{
		((delegate*<void>)typeof(Config).TypeInitializer.MethodHandle.GetFunctionPointer ()) ();
		// Tests change these static values, so they are reset here.
		Application.platform = RuntimePlatform.LinuxPlayer;
		Host.quit = false;
		// The builder is stored by key, so registering again only replaces it.
		Program.RegisterScenes ();
		Application.LoadLevel ("Menu");
		// One frame sends OnEnable, Start, Update and OnGUI, so Host.controls is filled before the
		// test's first click.
		Host.Frame (1f / 30f);
	}

	static void Frames (int count)
	{
		for (int i = 0; i < count; i++) {
			Host.Frame (1f / 30f);
		}
	}

	// Clicks the n-th control drawn in that style, then lets three frames pass.
	static void Click (string style, int n = 0)
	{
		// Picks the n-th control with that style from the last GUI pass and clicks its centre; the
		// click is taken by the first frame's GUI pass, and the next two frames let the Menu act
		// on it.
		Host.Click (Host.controls.IndexOf (Host.controls.Where (c => c.style == style).ElementAt (n)));
		Frames (3);
	}

	static void Escape ()
	{
		// Android gets "Back", other platforms "Escape"; the press lasts one frame, because
		// Host.Frame clears it.
		Host.pressed.Add (Application.platform == RuntimePlatform.Android ? "Back" : "Escape");
		Frames (3);
	}

	static bool Drawn (string style)
	{
		return Host.controls.Any (c => c.style == style);
	}

	static int Dialog ()
	{
		return Get<SimpleDiag> ("SimpleDiag").getShowDialog ();
	}

	static bool Active (string name)
	{
		return GameObject.Find (name) != null;
	}

	/// <summary>
	/// GameObject.Find skips inactive objects, so only active ones can be read this way.
	/// </summary>
	static T Get<T> (string name) where T : Component
	{
		return (T)GameObject.Find (name).GetComponent (typeof(T));
	}

	[Fact]
	public void StartShowsTheMainMenu ()
	{
		Assert.True (Active ("Menu1"));
		Assert.False (Active ("Select") || Active ("Option") || Active ("Loading") || Active ("Credit"));
		Assert.True (Get<GUITexture> ("Background0").enabled);
		Assert.False (Get<GUITexture> ("Background1").enabled);
		Assert.True (Get<AudioSource> ("Menu").isPlaying);
		Assert.False (Get<Renderer> ("m1out").enabled);
		// The four styles must be the only controls drawn, in this order.
		Assert.Equal (new[] { "OptionBT", "ContactBT", "CreditBT", "PlayBT" }, Host.controls.Select (c => c.style));
	}

	[Fact]
	public void PlayShowsTheSelectScreenAndRetourGoesBack ()
	{
		Click ("PlayBT");
		Assert.True (Active ("Select") && !Active ("Menu1") && Get<GUITexture> ("Background1").enabled);
		// One SelectBox for each of the 18 missions in Config.AllMissions.
		Assert.Equal (18, Host.controls.Count (c => c.style == "SelectBox"));
		Click ("RetourBT");
		Assert.True (Active ("Menu1") && !Active ("Select"));
		Assert.False (Drawn ("RetourBT"));
	}

	[Fact]
	public void EachOptionSavesItsKeyAndTakesEffect ()
	{
		Click ("OptionBT");
		Assert.True (Active ("Option"));
		string[] keys = { "forcelowfps", "lefthand", "muteall", "mutemusic", "skipintro" };
		for (int on = 1; on >= 0; on--) {
			for (int i = 0; i < keys.Length; i++) {
				// Controls 0 to 4 of the option panel are clicked by index, so the five toggles
				// must be drawn first and in the order of keys; the first pass turns each on, the
				// second turns each off.
				Host.Click (i);
				Frames (1);
			}
			Assert.All (keys, key => Assert.Equal (on, PlayerPrefs.GetInt (key, -1)));
			Assert.All (new[] { Config.forceLOWFPS, Config.LOW_FPS, Config.leftHand, Config.muteAll, Config.muteMusic, Config.skipIntro, AudioListener.pause }, value => Assert.Equal (on == 1, value));
			// Music plays only while the options are off.
			Assert.Equal (on == 0, Get<AudioSource> ("Menu").isPlaying);
		}
		Click ("RetourBT");
		Assert.True (Active ("Menu1") && !Active ("Option"));
	}

	[Fact]
	public void CreditsAndRetour ()
	{
		Click ("CreditBT");
		Assert.True (Active ("Credit") && !Active ("Menu1") && Get<GUITexture> ("Background1").enabled);
		Click ("RetourBT");
		Assert.True (Active ("Menu1") && !Active ("Credit") && Get<GUITexture> ("Background0").enabled);
	}

	[Fact]
	public void ContactOpensTheMailAddress ()
	{
		Click ("ContactBT");
		Assert.Contains ("OpenURL mailto:support@game.example?subject=", output.ToString ());
	}

	[Fact]
	public void QuitDialogClosesOnRetourAndQuitsOnYesButNotOnAndroid ()
	{
		Escape ();
		Assert.Contains (Host.controls, c => c.text == "YES");
		Click ("RetourBT");
		Assert.True (Drawn ("PlayBT"));
		Escape ();
		// The platform changes after the dialog is open, so the YES button must leave Host.quit
		// false on Android and set it on the next try under Linux.
		Application.platform = RuntimePlatform.Android;
		Click ("LongBT");
		Assert.False (Host.quit);
		Application.platform = RuntimePlatform.LinuxPlayer;
		Click ("LongBT");
		Assert.True (Host.quit);
	}

	[Fact]
	public void SelectGridShowsStarsLocksAndTheBonusAndOpensTheirDialogs ()
	{
		// The expected images and stars below follow from these two saved values; the "mission/"
		// and "img/" prefixes are cut off before comparing.
		PlayerPrefs.SetInt ("mission_2", 2);
		PlayerPrefs.SetInt ("mission_4", 1);
		Click ("PlayBT");
		string[] images = Host.controls.Where (c => c.text.StartsWith ("mission/")).Select (c => c.text.Substring (8)).ToArray ();
		Assert.Equal ("m1 m2 m3 m4 m5 m6 m7 lock lock lock lock lock lock lock lock lock lock bonus", string.Join (" ", images));
		string[] stars = Host.controls.Where (c => c.text.StartsWith ("img/")).Skip (3).Take (9).Select (c => c.text.Substring (4)).ToArray ();
		Assert.Equal ("staron staron staroff staroff staroff staroff staron staroff staroff", string.Join (" ", stars));
		// Cells 0 and 6 open dialog 2, cell 7 is locked (1), and cell 17 is the hidden bonus (4).
		int[] dialogs = { 2, 2, 1, 4 };
		int[] cells = { 0, 6, 7, 17 };
		for (int i = 0; i < cells.Length; i++) {
			Click ("SelectBox", cells [i]);
			Assert.Equal (dialogs [i], Dialog ());
			Click ("RetourBT");
			Assert.Equal (0, Dialog ());
		}
		// Once showSecretMission is set, cell 17 shows m18 but still opens the locked dialog.
		Config.showSecretMission = true;
		Frames (1);
		Assert.Contains (Host.controls, c => c.text == "mission/m18");
		Click ("SelectBox", 17);
		Assert.Equal (1, Dialog ());
	}

	[Fact]
	public void ControlsSetThePadSaveItAndOpenTheirDialog ()
	{
		Click ("PlayBT");
		string[] toggles = { "ToggleGyro", "TogglePad2", "TogglePad" };
		// Gyroscope gives 0, second pad 2 and pad 1; each is saved under "pad" and opens dialog 3,
		// and the second dialog is closed with Escape rather than Retour.
		int[] pads = { 0, 2, 1 };
		for (int i = 0; i < 3; i++) {
			Click (toggles [i]);
			Assert.Equal (pads [i], Config.Pad);
			Assert.Equal (pads [i], PlayerPrefs.GetInt ("pad", -1));
			Assert.Equal (3, Dialog ());
			if (i == 1) {
				Escape ();
			} else {
				Click ("RetourBT");
			}
			Assert.Equal (0, Dialog ());
			Assert.True (Active ("Select"));
		}
	}

	[Fact]
	public void GoLaunchesTheMissionAfterTheLoadingScreen ()
	{
		Click ("PlayBT");
		Click ("SelectBox", 1);
		Click ("LongBT");
		// SelectBox 1 is the second cell, so the mission has Id 2.
		Assert.Equal (2, Config.currentMISSION.Id);
		Assert.True (Config.nbMISSION == 2 && Config.showIntro);
		// Counting the three frames of the Go click, GoBT must still be hidden after 105 frames
		// (3.5 s at 1/30 s each) and drawn after 120 (4 s).
		Frames (12);
		Assert.True (Active ("Loading") && !Active ("Select"));
		Assert.False (Get<AudioSource> ("Menu").isPlaying);
		Frames (90);
		Assert.False (Drawn ("GoBT"));
		Frames (15);
		Click ("GoBT");
		Assert.Contains ("Loaded scene Mission2", output.ToString ());
		// Loading the mission scene replaces every object, so "Menu" is gone.
		Assert.Null (GameObject.Find ("Menu"));
	}

	[Fact]
	public void RetourDuringLoadingReloadsTheMenu ()
	{
		Click ("PlayBT");
		Click ("SelectBox");
		Click ("LongBT");
		Frames (15);
		Click ("RetourBT");
		Assert.True (Active ("Menu1") && !Active ("Loading"));
		// 120 more frames is as long as the wait before Go appeared above; Mission1 must still
		// never be loaded.
		Frames (120);
		Assert.DoesNotContain ("Mission1", output.ToString ());
	}

	[Theory]
	[InlineData (RuntimePlatform.LinuxPlayer)]
	[InlineData (RuntimePlatform.Android)]
	public void EscapeOrBackInEachState (RuntimePlatform platform)
	{
		Application.platform = platform;
		Escape ();
		Assert.Contains (Host.controls, c => c.text == "YES");
		Escape ();
		Assert.True (Drawn ("PlayBT"));
		Click ("PlayBT");
		Click ("SelectBox");
		Escape ();
		Assert.True (Dialog () == 0 && Active ("Select"));
		Escape ();
		Assert.True (Active ("Menu1") && !Active ("Select"));
		foreach (string panel in new[] { "Option", "Credit" }) {
			Click (panel + "BT");
			Escape ();
			Assert.True (Active ("Menu1") && !Active (panel));
		}
		Click ("PlayBT");
		Click ("SelectBox");
		Click ("LongBT");
		Frames (15);
		Escape ();
		Assert.True (Active ("Menu1") && !Active ("Loading"));
	}

	[Fact]
	public void LaunchRules ()
	{
		Menu menu = Get<Menu> ("Menu");
		// There are 18 missions at indexes 0 to 17, so index 18 must leave currentMISSION null and
		// show no loading screen.
		menu.launchMission (18);
		Frames (15);
		Assert.Null (Config.currentMISSION);
		Assert.False (Active ("Loading"));
		// With NOADS set, mission 0 must load within 25 frames.
		Config.NOADS = true;
		menu.launchMission (0);
		Frames (25);
		Assert.Contains ("Loaded scene Mission1", output.ToString ());
	}

	[Fact]
	public void SavedSettingsAreReadAtStartAndAMutedStartStaysMuted ()
	{
		foreach (string key in new[] { "forcelowfps", "lefthand", "muteall", "mutemusic", "skipintro" }) {
			PlayerPrefs.SetInt (key, 1);
		}
		PlayerPrefs.SetInt ("pad", 0);
		// No DeleteAll this time, so the rerun Config initializer reads the keys just saved.
		StartProgram ();
		Assert.True (Config.forceLOWFPS && Config.LOW_FPS && Config.leftHand && Config.muteAll && Config.muteMusic && Config.skipIntro);
		Assert.Equal (0, Config.Pad);
		Assert.True (AudioListener.pause);
		Assert.False (Get<AudioSource> ("Menu").isPlaying);
		// A pause and resume must not undo the saved mute.
		Host.Pause (true);
		Host.Pause (false);
		Assert.True (AudioListener.pause);
	}

	[Fact]
	public void FirstPlayOfASessionSendsTheStat ()
	{
		Click ("PlayBT");
		Click ("RetourBT");
		Click ("PlayBT");
		StartProgram ();
		Click ("PlayBT");
		// Waits up to 100 × 20 ms = 2 s for the visit request, then 200 ms more so that any second
		// visit would arrive before the count.
		for (int i = 0; i < 100 && !requests.Any (r => r.Contains ("do=visit")); i++) {
			Thread.Sleep (20);
		}
		Thread.Sleep (200);
		Assert.Contains (requests, r => r.StartsWith ("GET http://stats.example/") && r.Contains ("/version.php?do=new&type="));
		// Two plays in one session and one after the restart must give exactly one visit request.
		Assert.Single (requests, r => r.Contains ("/version.php?do=visit&type="));
	}
}
