using UnityEngine;
using System.Collections.Generic;

///<summary>
/// The game's settings, shared by every scene
/// </summary>
public class Config
{
	// Screen ratios against the 800x480 reference layout.
	public static float WidthRatio = Screen.width / 800f;
	public static float HeightRatio = Screen.height / 480f;
	public static float HeightRealRatio = Screen.height / 480f;

	// Build flags
	public static bool DEBUG = false;
	public static bool NOADS = false;
	public static bool AMAZON = false;

	public static List<Mission> AllMissions = new List<Mission> ();
	public static Mission currentMISSION = null;
	public static int nbMISSION = 0;
	public static bool showIntro = false;
	public static bool showSecretMission = false;
	public static bool StatOnce = false;
	public static bool comeFromOpengl = false;
	public static float AudioTime = 0f;

	// Options and control as saved by the menu, 1 the pad, 0 the gyroscope, 2 the second pad
	public static int Pad = PlayerPrefs.GetInt ("pad", 1);
	public static bool forceLOWFPS = PlayerPrefs.GetInt ("forcelowfps", 0) == 1;
	public static bool LOW_FPS = forceLOWFPS;
	public static bool leftHand = PlayerPrefs.GetInt ("lefthand", 0) == 1;
	public static bool muteAll = PlayerPrefs.GetInt ("muteall", 0) == 1;
	public static bool muteMusic = PlayerPrefs.GetInt ("mutemusic", 0) == 1;
	public static bool skipIntro = PlayerPrefs.GetInt ("skipintro", 0) == 1;

	static Config ()
	{
		for (int id = 1; id <= 18; id++) {
			AllMissions.Add (new Mission (id, "Mission" + id));
		}
	}
}
