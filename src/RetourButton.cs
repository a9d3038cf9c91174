/*
 * Draws one back button in the bottom-right corner while showButton is set; a click clears the
 * flag and then calls retourBT on the Menu component that Start finds on the "Menu" object.
 */
using UnityEngine;

///<summary>
/// The Retour button of the select screen, shown while showButton is true
/// </summary>
public class RetourButton : MonoBehaviour
{
	public bool showButton = false;

	Menu myMenu;
	GUISkin guiskin;

	void Start ()
	{
		myMenu = (Menu)GameObject.Find ("Menu").GetComponent (typeof(Menu));
		guiskin = (GUISkin)Resources.Load ("MainGui");
	}

	void OnGUI ()
	{
		GUI.skin = guiskin;
		GUI.depth = 1;

		if (showButton) {
			float w_retourBT = 90.625f * Config.WidthRatio;
			float h_retourBT = 81.25f * Config.HeightRealRatio;
			// At 800x480 both ratios are 1, so the button is 90.625 by 81.25 at x = 800 - 10 -
			// 90.625 = 699.375 and y = 480 - 14 - 81.25 = 384.75.
			if (GUI.Button (new Rect (Screen.width - 10f * Config.WidthRatio - w_retourBT, Screen.height - 14f * Config.HeightRealRatio - h_retourBT, w_retourBT, h_retourBT), string.Empty, "RetourBT")) {
				showButton = false;
				myMenu.retourBT ();
			}
		}
	}
}
