using UnityEngine;
using System.Linq;
using Xunit;

[assembly: CollectionBehavior (DisableTestParallelization = true)]

// Each test starts the program afresh: Config as at a new start, the example's "Menu" scene, one frame.
public class MenuTests
{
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
}
