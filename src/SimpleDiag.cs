/*
 * Draws a centred modal dialog chosen by numDialog, which the Menu sets through showDialog and
 * reads back through getShowDialog; 0 draws nothing. Each dialog gets a box, one title line and a
 * back button that calls the Menu's retourSimpleDiag. Dialog 2 also draws a GO button that passes
 * currentMission to the Menu's launchMission.
 */
using UnityEngine;

///<summary>
/// The dialogs of the select screen: 1 mission locked, 2 mission and its Go, 3 control chosen, 4 bonus hidden, 0 none
/// </summary>
public class SimpleDiag : MonoBehaviour
{
	public int currentMission = 0;

	int numDialog = 0;
	Menu myMenu;
	GUISkin guiskin;

	void Start ()
	{
		myMenu = (Menu)GameObject.Find ("Menu").GetComponent (typeof(Menu));
		guiskin = (GUISkin)Resources.Load ("MainGui");
	}

	public void showDialog (int num)
	{
		numDialog = num;
	}

	public int getShowDialog ()
	{
		return numDialog;
	}

	void OnGUI ()
	{
		GUI.skin = guiskin;
		GUI.depth = 0;

		if (numDialog == 0) {
			return;
		}

		float w_modale = 380f * Config.WidthRatio;
		float h_modale = 210f * Config.HeightRealRatio;
		// At 800x480 the box is 380 by 210, placed at x = 400 - 190 = 210 and y = 240 - 105 = 135.
		float x_modale = Screen.width / 2f - w_modale / 2f;
		float y_modale = Screen.height / 2f - h_modale / 2f;
		GUI.Box (new Rect (x_modale, y_modale, w_modale, h_modale), "");

		// Any number other than 1, 2 or 3, such as 4, keeps this bonus text.
		string text = "The bonus mission is still hidden.";
		if (numDialog == 1) {
			text = "Locked: win a star in one of the three missions before it.";
		} else if (numDialog == 2) {
			// currentMission counts from 0, so 0 shows "Mission 1".
			text = "Mission " + (currentMission + 1);
		} else if (numDialog == 3) {
			text = "Control : second pad";
			// Pad values other than 0 and 1 keep the second-pad text.
			if (Config.Pad == 1) {
				text = "Control : pad";
			} else if (Config.Pad == 0) {
				text = "Control : gyroscope";
			}
		}
		GUI.Label (new Rect (x_modale, y_modale + 20f * Config.HeightRealRatio, w_modale, 60f * Config.HeightRealRatio), text, "CreditTitre");

		float w_bt = 75f * Config.WidthRatio;
		float h_bt = 56.25f * Config.HeightRealRatio;
		// The buttons' bottom edge sits 7 units above the box's bottom: at 800x480, y_bt = 135 +
		// 210 - 7 - 56.25 = 281.75.
		float y_bt = y_modale + h_modale - 7f * Config.HeightRealRatio - h_bt;
		if (numDialog == 2) {
			if (GUI.Button (new Rect (x_modale + 10f * Config.WidthRatio, y_bt, w_bt, h_bt), "GO", "LongBT")) {
				myMenu.launchMission (currentMission);
			}
		}
		if (GUI.Button (new Rect (x_modale + w_modale - 5f * Config.WidthRatio - w_bt, y_bt, w_bt, h_bt), string.Empty, "RetourBT")) {
			myMenu.retourSimpleDiag ();
		}
	}
}
