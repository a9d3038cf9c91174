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
					while (reader.ReadLine () != "") {
					}
					client.GetStream ().Write (System.Text.Encoding.ASCII.GetBytes ("HTTP/1.1 200 OK\r\nContent-Length: 0\r\nConnection: close\r\n\r\n"));
				}
			}
		});
	}

	public MenuTests ()
	{
		PlayerPrefs.DeleteAll ();
		StartProgram ();
	}

	// Config's static constructor runs again, as at a new start of the program.
	static unsafe void StartProgram ()
	{
		((delegate*<void>)typeof(Config).TypeInitializer.MethodHandle.GetFunctionPointer ()) ();
		Application.platform = RuntimePlatform.LinuxPlayer;
		Host.quit = false;
		Program.RegisterScenes ();
		Application.LoadLevel ("Menu");
		Host.Frame (1f / 30f);
	}

	static void Click (string style)
	{
		Host.Click (Host.controls.FindIndex (c => c.style == style));
		for (int i = 0; i < 3; i++) {
			Host.Frame (1f / 30f);
		}
	}

	static bool Active (string name)
	{
		return GameObject.Find (name) != null;
	}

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
		Assert.Equal (new[] { "OptionBT", "ContactBT", "CreditBT", "PlayBT" }, Host.controls.Select (c => c.style));
	}

	[Fact]
	public void SavedSettingsAreReadAtStartAndAMutedStartStaysMuted ()
	{
		foreach (string key in new[] { "forcelowfps", "lefthand", "muteall", "mutemusic", "skipintro" }) {
			PlayerPrefs.SetInt (key, 1);
		}
		PlayerPrefs.SetInt ("pad", 0);
		StartProgram ();
		Assert.True (Config.forceLOWFPS && Config.LOW_FPS && Config.leftHand && Config.muteAll && Config.muteMusic && Config.skipIntro);
		Assert.Equal (0, Config.Pad);
		Assert.True (AudioListener.pause);
		Assert.False (Get<AudioSource> ("Menu").isPlaying);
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
		for (int i = 0; i < 100 && !requests.Any (r => r.Contains ("do=visit")); i++) {
			Thread.Sleep (20);
		}
		Thread.Sleep (200);
		Assert.Contains (requests, r => r.StartsWith ("GET http://stats.example/heli/version.php?do=new&type=heli3 "));
		Assert.Single (requests, r => r.Contains ("do=visit&type=heli3 "));
	}
}
