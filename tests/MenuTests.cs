using UnityEngine;
using System.Linq;
using Xunit;

[assembly: CollectionBehavior (DisableTestParallelization = true)]

// Each test starts the program afresh: Config as at a new start, the example's "Menu" scene, one frame.
public class MenuTests
{
	public MenuTests ()
	{
		typeof(Config).TypeInitializer.Invoke (null, null);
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
}
