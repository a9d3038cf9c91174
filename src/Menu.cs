/*
 * Runs a Unity main-menu screen through one integer state, stepDraw, which Update advances on
 * timers and the Back or Escape key, and which OnGUI reads each frame to draw the main buttons,
 * the quit box, the mission grid, options, credits or the loading and Go screen. selectActiveMenu
 * and selectActiveBg switch the matching scene panels and one of two full-screen backgrounds to
 * follow that state. Picking a mission goes launchMission, then launchMission2 after 0.4 s, which
 * starts an async scene load with activation held; Update moves from 2 to 3 once progress passes
 * 0.8, and Go releases it. Settings and mission scores are read from and written to PlayerPrefs.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class Menu : MonoBehaviour
{
	/// <summary>
	/// Scene panels looked up by name in Start; selectActiveMenu keeps at most one of them active.
	/// </summary>
	GameObject Menu1;
	GameObject Select;
	GameObject Option;
	GameObject Loading;
	GameObject Credit;
	
	GUISkin guiskin;

	/// <summary>
	/// Static, so it is shared by every Menu instance; it is non-null only between launchMission2
	/// and the moment the load is released by Go or by leaving with Back.
	/// </summary>
	public static AsyncOperation loadingLevel = null;
	
	int stepDraw = 0;
	//0 : menu 1 
	//1 : Select
	//2 : Loading 
	//3 : Loading Completed
	//4 : Option
	//5 : Credit
	//6 : loading Admob
	//-1 : Quit
	//999 : Fadeout

	GUITexture guiBackgroundMenu = null;
	/// <summary>
	/// Start stretches both backgrounds to the screen size, and selectActiveBg keeps exactly one of
	/// them enabled.
	/// </summary>
	GUITexture guiBackgroundSelect = null;
	/// <summary>
	/// Seconds spent in the current timed state (2 or 6); reset to 0 on every state change that
	/// uses it.
	/// </summary>
	float waitTime = 0f;

	AudioSource audioClic;
	
	/// <summary>
	/// Scaled paddings computed once in Start, so they do not follow a later change of screen
	/// ratios.
	/// </summary>
	float padY_14;
	float padX_10;
	
	RetourButton myRetourBT;
	SimpleDiag mySimpleDiag;

	/// <summary>
	/// Set by the YES button of the quit box; while true, that button is drawn with the red text
	/// and pressed background.
	/// </summary>
	private bool showRedTxt = false;
	private Texture2D starOn;
	private Texture2D starOff;

	/// <summary>
	/// When false, YES is centred alone; when true, YES and RATE sit 70 scaled units to either side
	/// of the centre.
	/// </summary>
	private bool showRate = false;

	void Start ()
	{
		// The lookups come before Reset, because Reset calls selectActiveMenu and mySimpleDiag,
		// which need Menu1, Select, Option, Loading, Credit and the dialog to be set.
		Utils.rendererEnable (GameObject.Find ("m1out"), false);

		guiskin = (GUISkin)Resources.Load("MainGui");

		guiBackgroundMenu = (GUITexture)GameObject.Find("Background0").GetComponent(typeof(GUITexture));
		guiBackgroundMenu.pixelInset = new Rect(0f, 0f, Screen.width, Screen.height);

		guiBackgroundSelect = (GUITexture)GameObject.Find("Background1").GetComponent(typeof(GUITexture));
		guiBackgroundSelect.pixelInset = new Rect(0f, 0f, Screen.width, Screen.height);

		myRetourBT = (RetourButton)GameObject.Find("Retourbt").GetComponent(typeof(RetourButton));
		mySimpleDiag = (SimpleDiag)GameObject.Find("SimpleDiag").GetComponent(typeof(SimpleDiag));

		showRedTxt = false;

		Menu1 = GameObject.Find("Menu1");
		Select = GameObject.Find("Select"); 
		Option = GameObject.Find("Option"); 
		Loading = GameObject.Find("Loading"); 
		Credit = GameObject.Find("Credit"); 

		starOn = (Texture2D) Resources.Load("img/staron");
		starOff = (Texture2D) Resources.Load("img/staroff");
		
		Reset();

		// Applies the saved mute setting to the global listener as soon as the menu starts.
		AudioListener.pause = Config.muteAll;
			
		audioClic = GameObject.Find("ClicButton").GetComponent<AudioSource>();

		// Height paddings use HeightRealRatio and width paddings use WidthRatio, so a 14-unit gap
		// at a ratio of 1.5 becomes 21 pixels.
		padY_14 = 14f * Config.HeightRealRatio;
		padX_10 = 10f * Config.WidthRatio;
	}
	

	void Update ()
	{
		// On Android the mapped Back button is read, elsewhere Escape; both branches apply the
		// same rules in the same order.
		if(Application.platform == RuntimePlatform.Android){
			if(Input.GetButtonDown("Back")){
				// On the main screen the key opens the quit box (-1) rather than leaving at once.
				if(stepDraw == 0){
					audioClic.Play();
					stepDraw = -1;  
				}
				else if(stepDraw == 1 && mySimpleDiag.getShowDialog() != 0){
					retourSimpleDiag();
				}
				else if(stepDraw != 2 && stepDraw != 3){
					Reset();
					audioClic.Play();
				}
				else if(stepDraw == 3 || stepDraw == 2){
					loadingLevel.allowSceneActivation = true; 
					loadingLevel = null;
					Application.LoadLevel("Menu");
				}
			}
		}
		else if(Input.GetKeyDown(KeyCode.Escape)){
			if(stepDraw == 0){
				audioClic.Play();
				stepDraw = -1;  
			}
			else if(stepDraw == 1 && mySimpleDiag.getShowDialog() != 0){
				retourSimpleDiag();
			}
			else if(stepDraw != 2 && stepDraw != 3){
				Reset();
				audioClic.Play();
			}
			else if(stepDraw == 3 || stepDraw == 2){
				loadingLevel.allowSceneActivation = true; 
				loadingLevel = null;
				Application.LoadLevel("Menu");
			}
		}

		// State 2 waits at least 3.5 s, skipped when NOADS, and then for progress above 0.8; Unity
		// holds progress at 0.9 while activation is off, so 3 means the load has finished except
		// for activation.
		if (stepDraw == 2) {
			waitTime += Time.deltaTime;
			if (waitTime > 3.5f || (Config.NOADS)) {
				if ((loadingLevel != null) && (loadingLevel.progress > 0.8f)) {
					stepDraw = 3;
					waitTime = 0f;
				}
			}
		} 
		else if (stepDraw == 6) {
			waitTime += Time.deltaTime;
			if (waitTime > 1.7f) {
				stepDraw = 1;
				waitTime = 0f;
			}
		}
	}
	

	void OnEnable ()
	{
		// Resumes the menu music where the loading screen saved it in Config.AudioTime, and only
		// starts it when music is not muted.
		GetComponent<AudioSource>().time = Config.AudioTime;
		if (!GetComponent<AudioSource>().isPlaying && !Config.muteMusic) {
			GetComponent<AudioSource>().Play();
		}
	}
	

	void OnApplicationFocus ()
	{
		// Any focus event during state 6 ends it early and returns to the grid.
		if (stepDraw == 6) {
			stepDraw = 1;
			waitTime = 0f;
		}
	}
	

	/// <summary>
	/// idMission is a 0-based index into Config.AllMissions; an index past the end only plays the
	/// click and returns.
	/// </summary>
	public void launchMission (int idMission)
	{
		audioClic.Play();
		if (idMission >= Config.AllMissions.Count) {
			if (Config.DEBUG) {
				Utils.Log("Erreur, mission non trouvée");
			}
			return;
		}
		
		Config.currentMISSION = Config.AllMissions [idMission];
		// nbMISSION is 1-based: index 0 gives mission number 1.
		Config.nbMISSION = idMission + 1;
		Config.showIntro = true;
		
		// Called by name, so renaming launchMission2 breaks this delayed call without a compile
		// error.
		Invoke ("launchMission2", 0.4f);
	}
	

	public void launchMission2 ()
	{
		// Closes the mission dialog and hides the return button before the loading panel takes
		// over.
		mySimpleDiag.showDialog(0);
		
		myRetourBT.showButton = false;
		selectActiveMenu ("Loading");
		
		loadingLevel = Application.LoadLevelAsync(Config.currentMISSION.Scene);
		// Holding activation keeps the loading screen up until Go (or NOADS) sets it true in
		// OnGUI.
		loadingLevel.allowSceneActivation = false; 
		stepDraw = 2;
	}
	

	void OnGUI ()
	{
		// Several branches below set font sizes and colours on named styles of this shared skin;
		// those changes persist into later frames and the other screens that use the same style.
		GUI.skin = guiskin;
		
		GUI.depth = 2;
		
		if (stepDraw == 0) {
			
			float w_bt3 = 111.875f * Config.WidthRatio;
			float h_bt3 = 68.75f * Config.HeightRealRatio;

			// The three small buttons stack upward from the bottom edge, each one padY_14 above
			// the last, and step left to right by padX_10 (3x, 2x, 1x).
			if (GUI.Button (new Rect (padX_10 * 3f, Screen.height - padY_14 - h_bt3, w_bt3, h_bt3), string.Empty, "OptionBT")) {
				stepDraw = 4;
				selectActiveMenu ("Option");
				audioClic.Play();
			}
			
			float w_bt4 = 101.25f * Config.WidthRatio;
			float h_bt4 = 53.125f * Config.HeightRealRatio;
			if (GUI.Button (new Rect (padX_10 * 2f, Screen.height - padY_14 - h_bt3 - padY_14 - h_bt4, w_bt4, h_bt4), string.Empty, "ContactBT")) {
				Application.OpenURL ("mailto:support@game.example?subject=Helidroid 3 : &body=");
				audioClic.Play();
			}
			
			float w_bt5 = 93.75f * Config.WidthRatio;
			float h_bt5 = 42.5f * Config.HeightRealRatio;
			if (GUI.Button (new Rect (padX_10, Screen.height - padY_14 - h_bt3 - padY_14 - h_bt4 - padY_14 - h_bt5, w_bt5, h_bt5), string.Empty, "CreditBT")) {
				stepDraw = 5;
				selectActiveMenu ("Credit");
				audioClic.Play();
			}
			
			// PLAY BUTTON
			float w_bt6 = 150f * Config.WidthRatio;
			float h_bt6 = 71.052635f * Config.HeightRealRatio;

			// The rectangle's top-left corner is placed at the screen centre.
			if (GUI.Button (new Rect (Screen.width/2f, Screen.height / 2f, w_bt6, h_bt6), string.Empty, "PlayBT")) {
				stepDraw = 1;
				selectActiveMenu ("Select");
				audioClic.Play();
				// StatOnce makes the stat request go out on the first Play press only; SendStat
				// sets it.
				if (!Config.StatOnce) {
					SendStat ();
				}
			}
		} else if (stepDraw == -1) {
			// QUIT
			
			float w_modale = 380f * Config.WidthRatio;
			float h_modale = 210f * Config.HeightRealRatio;
			// The box is centred: with WidthRatio 1 and a 1280-pixel screen, x is 640 - 190 = 450.
			float x_modale = Screen.width/2f - w_modale/2f;
			float y_modale = Screen.height/2f - h_modale/2f;
			
			float w_bt109 = 115f * Config.WidthRatio;
			float h_bt109 = 56.25f * Config.HeightRealRatio;
			
			float padY_80 = 80f;
			
			
			GUI.Box (new Rect (x_modale, y_modale, w_modale, h_modale), "");
			
			int fontSize24 = Mathf.RoundToInt(24f * Config.WidthRatio);
			GUI.skin.GetStyle("CreditTitre").fontSize = fontSize24;
			GUI.skin.GetStyle("LongBT").fontSize = Mathf.RoundToInt(20f * Config.WidthRatio);
			GUI.skin.GetStyle("LongBT").padding.top = Mathf.RoundToInt(4f * Config.HeightRatio);
			
			GUI.Label (new Rect (0f, y_modale + 20f * Config.HeightRealRatio, Screen.width, fontSize24), "Do you want to QUIT ?", "CreditTitre");
			
			float x_bt109 = Screen.width/2f - 70f * Config.WidthRatio - w_bt109/2f;
			if (!showRate) {
				x_bt109 = Screen.width/2f - w_bt109/2f;
			}
			
			// The LongBT style is shared, so its normal look is saved here and put back after the
			// button when the red look was applied.
			Texture2D oldBackground = GUI.skin.GetStyle("LongBT").normal.background;
			if (showRedTxt) {
				GUI.skin.GetStyle("LongBT").normal.textColor = new Color(238f / 255f, 46f / 255f, 46f / 255f);
				GUI.skin.GetStyle("LongBT").normal.background = GUI.skin.GetStyle("LongBT").active.background;
			}
			if (GUI.Button (new Rect (x_bt109, y_modale + padY_80 * Config.HeightRealRatio, w_bt109, h_bt109), "YES", "LongBT")) {
				// On Android, unless AMAZON or NOADS is set, YES only switches to the red look;
				// otherwise it also calls Application.Quit.
				if (Application.platform == RuntimePlatform.Android && !Config.AMAZON && !Config.NOADS) {
					showRedTxt = true;
				} else {
					showRedTxt = true;
					Application.Quit ();
				}
			}
			if (showRedTxt) {
				GUI.skin.GetStyle("LongBT").normal.textColor = Color.white;
				GUI.skin.GetStyle("LongBT").normal.background = oldBackground;
			}
			
			// Rate BT
			if (showRate) {
				if (GUI.Button (new Rect ((Screen.width / 2f) + (70f * Config.WidthRatio) - (w_bt109 / 2f), y_modale + padY_80 * Config.HeightRealRatio, w_bt109, h_bt109), "RATE", "LongBT")) {
					// Marks the rate action as done in PlayerPrefs before opening the store page.
					PlayerPrefs.SetInt ("already_rate", 1);
					Application.OpenURL ("market://details?id=com.teldelin.helidroid3");
				}
			}
			
			
			// RETOUR BUTTON
			float w_retourBT = 75f * Config.WidthRatio;
			float h_retourBT = 56.25f * Config.HeightRealRatio;
			// The return button sits in the bottom-right corner of the box, inset by half of each
			// padding.
			if (GUI.Button (new Rect (x_modale + w_modale - (padX_10 / 2f) - w_retourBT, y_modale + (h_modale) - (padY_14 / 2f) - h_retourBT, w_retourBT, h_retourBT), string.Empty, "RetourBT")) {
				stepDraw = 0;
				audioClic.Play();
			}
		} else if (stepDraw == 1) {
			
			// The shared return button is shown only while the dialog reports state 0.
			if (mySimpleDiag.getShowDialog () == 0) {
				myRetourBT.showButton = true;
			} else {
				myRetourBT.showButton = false;
			}
			
			// DETAIL	
			int rows = 3;
			int cols = 6;
			// The grid area is centred horizontally with a 4-unit shift and starts 56.25 scaled
			// units from the top.
			Rect container = new Rect (Screen.width / 2f - (708.75f * Config.WidthRatio) / 2f + (4f * Config.WidthRatio), 56.25f * Config.HeightRealRatio, 708.75f * Config.WidthRatio, 353.75f * Config.HeightRealRatio);
			
			
			float w_bt = 110f * Config.WidthRatio;
			float h_bt = 110f * Config.HeightRealRatio;
			
			// ay and by are equal gaps around the cells: with WidthRatio 1, (708.75 - 6 * 110) / 7
			// is about 6.96 pixels between and around columns.
			float ay = (container.width - cols * w_bt) / (cols + 1);
			float by = (container.height - rows * h_bt) / (rows + 1);
			
			int n = 0;
			// Rebuilt every frame, so scores are re-read from PlayerPrefs each time the grid is
			// drawn.
			int[] missions = new int[Config.AllMissions.Count];
			
			for (int r = 0; r < rows; r++) {
				for (int c = 0; c < cols; c++) {
					
					// Cells are numbered row by row: row 1, column 2 gives n = 2 + 6 = 8; with 3 x
					// 6 cells the last one is n = 17.
					n = c + cols * r;
					// Stops the current row when missions run out; later rows stop at their first
					// cell for the same reason.
					if (n >= Config.AllMissions.Count) {
						break;
					}
					
					Rect containerBt = new Rect (container.x + ay + c * (ay + w_bt), container.y + by + r * (by + h_bt), w_bt, h_bt);
					Rect containerImg = new Rect (containerBt.x + 3.125f * Config.WidthRatio, containerBt.y + 31.25f * Config.HeightRealRatio, 105f * Config.WidthRatio, 74.375f * Config.HeightRealRatio);
					float wS = 23.125f * Config.WidthRatio;
					float hS = 23.125f * Config.HeightRealRatio;
					float diffS = 0f;
					// Keeps the stars square and centres them vertically: wS 23.125 and hS 27.75
					// give diffS = floor(2.3125) = 2 and hS = 23.125.
					if (wS < hS) {
						diffS = Mathf.Floor((hS - wS) / 2f);
						hS = wS;
					}
					Rect containerStar1 = new Rect (containerBt.x + 33.125f * Config.WidthRatio, containerBt.y + 4.375f * Config.HeightRealRatio + diffS, wS, hS);
					Rect containerStar2 = new Rect (containerBt.x + 57.5f * Config.WidthRatio, containerBt.y + 4.375f * Config.HeightRealRatio + diffS, wS, hS);
					Rect containerStar3 = new Rect (containerBt.x + 81.875f * Config.WidthRatio, containerBt.y + 4.375f * Config.HeightRealRatio + diffS, wS, hS);

					
					int fontSize15 = Mathf.RoundToInt(15f * Config.WidthRatio);
					GUI.skin.GetStyle ("SelectLabel").fontSize = fontSize15;
					
					Rect containerLabel = new Rect (containerBt.x + 2.5f * Config.WidthRatio, containerBt.y + 5f * Config.HeightRealRatio, 27.5f * Config.WidthRatio, 25.625f * Config.HeightRealRatio);
					bool isOpen = true;
					// A mission from index 5 onward counts as open only if one of the three
					// missions before it has a score of at least 1, so isOpen false means locked
					// (the lock texture). The first five are always open,
					// as is every mission in DEBUG. missions[] is filled as the grid is drawn, so
					// n - 1, n - 2 and n - 3 are already set when n is reached. This is why the
					// lookback must stay at most 5 cells deep.
					if (n >= 5 && !Config.DEBUG) {
						isOpen = false;
						for (int i = 1; i <= 3; i++) {
						    if (missions [n - i] >= 1) {
						        isOpen = true;
						    }
						}
					}

					// Cell 17 ignores the score-based unlock: without showSecretMission it shows
					// the bonus image and stays locked, with it it shows the mission image and
					// keeps isOpen from the check above.
					if (n == 17) {
						if (!Config.showSecretMission) {
							GUI.DrawTexture (containerImg, (Texture2D)Resources.Load ("mission/bonus"));
							isOpen = false;
						} else {
							GUI.DrawTexture (containerImg, (Texture2D)Resources.Load ("mission/m" + Config.AllMissions [n].Id.ToString ()));
						}
					} else if (isOpen) {
						GUI.DrawTexture (containerImg, (Texture2D)Resources.Load ("mission/m" + Config.AllMissions [n].Id.ToString ()));
					} else {
						GUI.DrawTexture (containerImg, (Texture2D)Resources.Load ("mission/lock"));
					}
					
					
					
					if (GUI.Button (containerBt, string.Empty, "SelectBox")) {
						audioClic.Play();
						// An open cell stores its index in the dialog and shows dialog 2; the
						// locked bonus cell shows 4 and any other locked cell shows 1.
						if (isOpen) {
							mySimpleDiag.currentMission = n;
							mySimpleDiag.showDialog (2);
						} else if (n == 17 && !Config.showSecretMission) {
							mySimpleDiag.showDialog (4);
						} else {
							mySimpleDiag.showDialog (1);
						}
					}


					// Scores are keyed by mission Id, not by grid index, and default to 0 when
					// never saved.
					int currentScore = PlayerPrefs.GetInt ("mission_" + Config.AllMissions [n].Id.ToString (), 0);
					missions [n] = currentScore;

					// The score sets how many of the three stars are lit: 0 lights none, 2 lights
					// the first two, 3 or more lights all.
					if (currentScore > 0) {
						GUI.DrawTexture (containerStar1, starOn);
					} else {
						GUI.DrawTexture (containerStar1, starOff);
					}
					if (currentScore > 1) {
						GUI.DrawTexture (containerStar2, starOn);
					} else {
						GUI.DrawTexture (containerStar2, starOff);
					}
					if (currentScore > 2) {
						GUI.DrawTexture (containerStar3, starOn);
					} else {
						GUI.DrawTexture (containerStar3, starOff);
					}
					
					// Shows the 1-based mission number in the cell's top-left corner.
					GUI.Label (containerLabel, "" + (n + 1), "SelectLabel");
					
					
					
				}
			}
			
			int fontSize19 = Mathf.RoundToInt(19f * Config.WidthRatio);
			GUI.skin.GetStyle("LoadingLB").fontSize = fontSize19;
			
			// JOYSTICK
			float w_toggle = 81.25f * Config.WidthRatio;
			float h_toggle = 56.25f * Config.HeightRealRatio;
			float padX_toggle = 12.5f * Config.WidthRatio;
			
			Vector2 tailleCcl = GUI.skin.GetStyle ("LoadingLB").CalcSize (new GUIContent ("Choose your Control : "));
			// Centres the label plus three toggles, 5 paddings and 3 toggle widths in all, within
			// 90% of the screen width.
			float toggleX1 = ((((Screen.width * 0.9f) - (tailleCcl.x + padX_toggle + w_toggle + padX_toggle + padX_toggle + w_toggle + padX_toggle + padX_toggle + w_toggle))) / 2f);
			
			Utils.drawOutline ("LoadingLB", "Choose your Control :", new Rect (toggleX1, Screen.height - padY_14 - tailleCcl.y, tailleCcl.x, tailleCcl.y), GUI.skin.GetStyle ("LoadingLB").normal.textColor, Color.white, 2, false);
			
			// Each toggle shows on when Config.Pad holds its value (1, 0, 2); only turning on a
			// different one changes Pad, so clicking the active toggle off changes nothing and one
			// scheme always stays chosen.
			bool valPad = GUI.Toggle (new Rect (toggleX1 + tailleCcl.x + padX_toggle, Screen.height - (3f * Config.HeightRealRatio) - h_toggle, w_toggle, h_toggle), (Config.Pad == 1), string.Empty, "TogglePad");
			if (valPad && Config.Pad != 1) {
				audioClic.Play();
				Config.Pad = 1;
				PlayerPrefs.SetInt ("pad", 1);
				if (Config.DEBUG) {
					Debug.Log ("Config.Pad=1");
				}
				// Every change of control scheme is saved under "pad" and followed by dialog 3.
				mySimpleDiag.showDialog (3);
			}
			
			valPad = GUI.Toggle (new Rect (toggleX1 + tailleCcl.x + padX_toggle + w_toggle + padX_toggle + padX_toggle, Screen.height - (3f * Config.HeightRealRatio) - h_toggle, w_toggle, h_toggle), (Config.Pad == 0), string.Empty, "ToggleGyro");
			if (valPad && Config.Pad != 0) {
				audioClic.Play();
				Config.Pad = 0;
				PlayerPrefs.SetInt ("pad", 0);
				if (Config.DEBUG) {
					Debug.Log ("Config.Pad=0");
				}
				mySimpleDiag.showDialog (3);
			}
			
			valPad = GUI.Toggle (new Rect (toggleX1 + tailleCcl.x + padX_toggle + w_toggle + padX_toggle + padX_toggle + padX_toggle + padX_toggle + w_toggle, Screen.height - (3f * Config.HeightRealRatio) - h_toggle, w_toggle, h_toggle), (Config.Pad == 2), string.Empty, "TogglePad2");
			if (valPad && Config.Pad != 2) {
				audioClic.Play();
				Config.Pad = 2;
				PlayerPrefs.SetInt ("pad", 2);
				if (Config.DEBUG) {
					Debug.Log ("Config.Pad=2");
				}
				mySimpleDiag.showDialog (3);
			}
			
		} else if (stepDraw == 6) {
			// State 6 only shows a centred waiting label; Update and OnApplicationFocus take it
			// back to state 1.
			int fontSize18 = Mathf.RoundToInt(18f * Config.WidthRatio);
			GUI.skin.GetStyle("LoadingLB").fontSize = fontSize18;
			
			string strLoading = "LOADING interstitiel, PLEASE WAIT...";
			Vector2 taille = GUI.skin.GetStyle ("LoadingLB").CalcSize (new GUIContent (strLoading));
			
			Utils.drawOutline ("LoadingLB", strLoading, new Rect (Screen.width / 2f - taille.x / 2f, Screen.height / 2f - taille.y / 2f, taille.x, taille.y), GUI.skin.GetStyle ("LoadingLB").normal.textColor, Color.white, 2, false);
		}
		
		else if (stepDraw == 4) {//OPTIONS
			int fontSize19 = Mathf.RoundToInt(19f * Config.WidthRatio);
			GUI.skin.GetStyle("OptionToggle").fontSize = fontSize19;
			// The negative right overflow changes the width of the style's drawn area relative to
			// the 375-unit toggle rectangle.
			GUI.skin.GetStyle("OptionToggle").overflow.right = Mathf.RoundToInt(-333.125f * Config.WidthRatio);
			
			
			float w_toggleO = 375f * Config.WidthRatio;
			float h_toggleO = 31.25f * Config.HeightRealRatio;
			float yToggle1 = 93.75f * Config.HeightRealRatio;
			
			// Centres the 375-unit toggles, then shifts them 50 scaled units right; rows are
			// spaced two toggle heights apart.
			float xToggle1 = (Screen.width - w_toggleO) / 2f + 50f * Config.WidthRatio;
			
			bool newO;
			newO = GUI.Toggle (new Rect (xToggle1, yToggle1 + ((h_toggleO + h_toggleO) * 0), w_toggleO, h_toggleO), Config.forceLOWFPS, "Increase FPS", "OptionToggle");
			if (newO != Config.forceLOWFPS) {
				// Turning on forceLOWFPS also sets LOW_FPS, and turning it off clears it; both are
				// saved as 1 or 0.
				Config.forceLOWFPS = newO;
				audioClic.Play();
				if (newO) {
					PlayerPrefs.SetInt ("forcelowfps", 1);
					Config.LOW_FPS = true;
				} else {
					PlayerPrefs.SetInt ("forcelowfps", 0);
					Config.LOW_FPS = false;
				}
				if (Config.DEBUG) {
					Debug.Log ("Config.forceLOWFPS = " + newO);
				}
			}
			
			newO = GUI.Toggle (new Rect (xToggle1, yToggle1 + ((h_toggleO + h_toggleO) * 1), w_toggleO, h_toggleO), Config.leftHand, "Left-Handed Mode", "OptionToggle");
			if (newO != Config.leftHand) {
				Config.leftHand = newO;
				audioClic.Play();
				if (newO) {
					PlayerPrefs.SetInt ("lefthand", 1);
				} else {
					PlayerPrefs.SetInt ("lefthand", 0);
				}
				if (Config.DEBUG) {
					Debug.Log ("Config.leftHand = " + newO);
				}
			}
			
			newO = GUI.Toggle (new Rect (xToggle1, yToggle1 + ((h_toggleO + h_toggleO) * 2), w_toggleO, h_toggleO), Config.muteAll, "Mute All Sounds", "OptionToggle");
			if (newO != Config.muteAll) {
				Config.muteAll = newO;
				audioClic.Play();
				if (newO) {
					
					PlayerPrefs.SetInt ("muteall", 1);
					// Mute All pauses the global listener, which also silences the click sounds.
					AudioListener.pause = true;
				} else {
					
					PlayerPrefs.SetInt ("muteall", 0);
					AudioListener.pause = false;
				}
				if (Config.DEBUG) {
					Debug.Log ("Config.muteAll = " + newO);
				}
			}
			
			newO = GUI.Toggle (new Rect (xToggle1, yToggle1 + ((h_toggleO + h_toggleO) * 3), w_toggleO, h_toggleO), Config.muteMusic, "Mute Music", "OptionToggle");
			if (newO != Config.muteMusic) {
				Config.muteMusic = newO;
				audioClic.Play();
				if (newO) {
					PlayerPrefs.SetInt ("mutemusic", 1);
					// Mute Music only stops or starts this object's own music source.
					GetComponent<AudioSource>().Stop();
				} else {
					PlayerPrefs.SetInt ("mutemusic", 0);
					GetComponent<AudioSource>().Play();
				}
				if (Config.DEBUG) {
					Debug.Log ("Config.muteMusic = " + newO);
				}
			}
			
			newO = GUI.Toggle (new Rect (xToggle1, yToggle1 + ((h_toggleO + h_toggleO) * 4), w_toggleO, h_toggleO), Config.skipIntro, "Skip Instructions", "OptionToggle");
			if (newO != Config.skipIntro) {
				Config.skipIntro = newO;
				audioClic.Play();
				if (newO) {
					
					PlayerPrefs.SetInt ("skipintro", 1);
				} else {
					PlayerPrefs.SetInt ("skipintro", 0);
				}
				if (Config.DEBUG) {
					Debug.Log ("Config.skipIntro = " + newO);
				}
			}
			
			// RETOUR BUTTON
			float w_retourBT = 90.625f * Config.WidthRatio;
			float h_retourBT = 81.25f * Config.HeightRealRatio;
			if (GUI.Button (new Rect (Screen.width - padX_10 - w_retourBT, Screen.height - padY_14 - h_retourBT, w_retourBT, h_retourBT), string.Empty, "RetourBT")) {
				stepDraw = 0;
				selectActiveMenu ("Menu");
				audioClic.Play();
			}
		} else if (stepDraw == 5) {//CREDIT
			// RETOUR BUTTON
			float w_retourBT = 90.625f * Config.WidthRatio;
			float h_retourBT = 81.25f * Config.HeightRealRatio;
			if (GUI.Button (new Rect (Screen.width - padX_10 - w_retourBT, Screen.height - padY_14 - h_retourBT, w_retourBT, h_retourBT), string.Empty, "RetourBT")) {
				stepDraw = 0;
				selectActiveMenu ("Menu");
				audioClic.Play();
			}
		} else if (stepDraw == 2 || stepDraw == 3) {
			// Saves the music position before stopping it, so OnEnable can resume from the same
			// point on the next menu load.
			if (GetComponent<AudioSource>().isPlaying) {
				Config.AudioTime = GetComponent<AudioSource>().time;
			}
			GetComponent<AudioSource>().Stop();
			
			// Draws a store icon and three caption lines unless AMAZON is set; the caption colour
			// is then set back to red for the quit-box title that uses the same style.
			if (!Config.AMAZON) {
				float wINICO = 93.75f * Config.WidthRatio;
				if (GUI.Button (new Rect (Screen.width - wINICO - (56f * Config.WidthRatio), 60f * Config.HeightRealRatio, wINICO, wINICO), string.Empty, "Heli1BT")) {
					Application.OpenURL ("market://details?id=com.teldelin.helidroid_full");
				}
				
				int fontSize11 = Mathf.RoundToInt(11f * Config.WidthRatio);
				GUI.skin.GetStyle("CreditTitre").fontSize = fontSize11;
				GUI.skin.GetStyle("CreditTitre").normal.textColor = new Color (0.17f, 0.17f, 0.17f);
				GUI.Label (new Rect (Screen.width - wINICO - (112f * Config.WidthRatio), (60f * Config.HeightRealRatio) + wINICO + (7f * Config.HeightRealRatio), 200f * Config.WidthRatio, fontSize11), "Click on the icon", "CreditTitre");
				GUI.Label (new Rect (Screen.width - wINICO - (112f * Config.WidthRatio), (60f * Config.HeightRealRatio) + wINICO + (23f * Config.HeightRealRatio), 200f * Config.WidthRatio, fontSize11), "to get Helidroid 1", "CreditTitre");
				GUI.Label (new Rect (Screen.width - wINICO - (112f * Config.WidthRatio), (60f * Config.HeightRealRatio) + wINICO + (39f * Config.HeightRealRatio), 200f * Config.WidthRatio, fontSize11), "for FREE", "CreditTitre");
				GUI.skin.GetStyle("CreditTitre").normal.textColor = new Color (237f / 255f, 34f / 255f, 34f / 255f);
			}
			
			// GO BT
			float wgo = 93.75f * Config.WidthRatio;
			// Uses WidthRatio for the height as well, so the Go button stays square.
			float hgo = 93.75f * Config.WidthRatio;
			float padXload = 37.5f * Config.WidthRatio;
			float padYload = 65.625f * Config.HeightRealRatio;
			
			float padXgo = 37.5f * Config.WidthRatio;
			float padGoY = 37.5f * Config.HeightRealRatio;
			
			int fontSize20 = Mathf.RoundToInt(20f * Config.WidthRatio);
			GUI.skin.GetStyle("LoadingLB").fontSize = fontSize20;
			int fontSize25 = Mathf.RoundToInt(25f * Config.WidthRatio);
			GUI.skin.GetStyle("GoBT").fontSize = fontSize25;
			
			if (stepDraw == 2) {
				// LOADING LABEL
				Vector2 tailleLoad = GUI.skin.GetStyle ("LoadingLB").CalcSize (new GUIContent ("LOADING..."));
				// With NOADS the loading label is centred; otherwise it sits at the bottom right.
				if (!Config.NOADS) {
					Utils.drawOutline ("LoadingLB", "LOADING...", new Rect (Screen.width - tailleLoad.x - padXload, Screen.height - tailleLoad.y - padYload, tailleLoad.x, tailleLoad.y), GUI.skin.GetStyle ("LoadingLB").normal.textColor, Color.white, 2, false);
				} else {
					Utils.drawOutline ("LoadingLB", "LOADING...", new Rect (Screen.width / 2f - tailleLoad.x / 2f, Screen.height / 2f - tailleLoad.y / 2f, tailleLoad.x, tailleLoad.y), GUI.skin.GetStyle ("LoadingLB").normal.textColor, Color.white, 2, false);
				}
				
				// RETOUR BUTTON
				float w_retourBT = 81.25f * Config.WidthRatio;
				float h_retourBT = 58.75f * Config.HeightRealRatio;
				Rect containerBtRetour = new Rect (Screen.width - padX_10 * 3f - w_retourBT, Screen.height - 0f * Config.HeightRealRatio - h_retourBT, w_retourBT, h_retourBT);
				
				if (GUI.Button (containerBtRetour, string.Empty, "RetourBT")) {
					// Leaving the loading screen follows the same steps as the Back key in Update.
					loadingLevel.allowSceneActivation = true; 
					loadingLevel = null;
					Application.LoadLevel("Menu");
				}
				
				
				
				
				
			} else if (stepDraw == 3) {
				// GO BUTTON
				if (Config.NOADS || GUI.Button (new Rect (Screen.width - wgo - padXgo, Screen.height - hgo - padGoY, wgo, hgo), string.Empty, "GoBT")) {
					stepDraw = 999;
					loadingLevel.allowSceneActivation = true; 
					loadingLevel = null;
				}
			}
		}
	}
	

	///<summary>
	/// Definit l'etat de la boite de dialogue sur desactivé (stepDraw = 0)
	/// Affiche le bg du menu
	/// </summary>
	void Reset ()
	{
		// comeFromOpengl opens the mission grid instead of the main screen, and is cleared so that
		// happens only once per set.
		if (Config.comeFromOpengl) {
			stepDraw = 1;
			myRetourBT.showButton = true;
			selectActiveMenu ("Select");
		} else {
			stepDraw = 0;
			myRetourBT.showButton = false;
			selectActiveMenu ("Menu");
		}
		Config.comeFromOpengl = false;
		waitTime = 0f;
		
		mySimpleDiag.showDialog (0);
	}

	
	///<summary>
	/// Afiche la boite de dialogue en fonction du menu demandé
	/// </summary>
	void selectActiveMenu (string strMenu)
	{

		// Each panel is compared on its own: the matching one is activated and every other is
		// deactivated; an unknown name deactivates all five and leaves the background unchanged.
		if (strMenu.Equals("Menu")) {
			Menu1.SetActive(true);
			selectActiveBg(0);
		} else {
			Menu1.SetActive(false);
		}

		if (strMenu.Equals("Select")) {
			Select.SetActive(true);
			selectActiveBg(1);
		} else {
			Select.SetActive(false);
		}

		if (strMenu.Equals("Option")) {
			Option.SetActive(true);
			selectActiveBg(1);
		} else {
			Option.SetActive(false);
		}

		if (strMenu.Equals("Credit")) {
			Credit.SetActive(true);
			selectActiveBg(1);
		} else {
			Credit.SetActive(false);
		}

		if (strMenu.Equals("Loading")) {
			Loading.SetActive(true);
			selectActiveBg(1);
		} else {
			Loading.SetActive(false);
		}
	}
	

	///<summary>
	/// Affiche le bg du menu ou son envers
	/// </summary>
	void selectActiveBg (int num)
	{
		// 0 picks the menu background; any other value picks the second one.
		if (num == 0) {
			guiBackgroundMenu.enabled = true;
			guiBackgroundSelect.enabled = false;
		} else {
			guiBackgroundMenu.enabled = false;
			guiBackgroundSelect.enabled = true;
		}
	}
	

	///<summary>
	/// Affiche le MENU la boite de dialogue (stepDraw = 0)
	/// </summary>
	public void retourBT ()
	{
		// Same outcome as the return button of the options and credit screens: state 0 and the
		// main panel.
		stepDraw = 0;
		selectActiveMenu ("Menu");
		audioClic.Play();
	}

	public void retourSimpleDiag ()
	{
		mySimpleDiag.showDialog (0);
		audioClic.Play();
	}

	IEnumerator WaitForGetRequest (WWW www, int type)
	{
		// Waits for the request to finish; the outcome is only logged, and only when DEBUG is set,
		// with type 0 or 1 choosing the message.
		yield return www;
		// check for errors
		if (www.error == null) {
			if (Config.DEBUG) {
				if (type == 0) {
					Debug.Log ("Stat Ok : FirstLaunch");
				}
				if (type == 1) {
					Debug.Log ("Stat Ok : ReLaunch");
				}
			}
		} else {
			if (Config.DEBUG) {
				Debug.Log ("Stat Error : " + www.error);
			}
		}
	}

	void OnApplicationPause(bool isPause)
	{
		// On resume, puts the global pause back when everything is muted.
		if (!isPause) {
			if (Config.muteAll) {
				AudioListener.pause = true;
			}
		}
	}

	void SendStat()
	{
		// Set first so the Play button check never sends a second request in this session.
		Config.StatOnce = true;
		
		int n = PlayerPrefs.GetInt ("firstlaunch", 0);
		// A missing or 0 "firstlaunch" value sends a new-install request and stores 1; every later
		// call sends a visit request, and AMAZON changes the type in both.
		if (n == 0) {
			PlayerPrefs.SetInt ("firstlaunch", 1);
			string strTypeH = "http://stats.example/heli/version.php?do=new&type=heli3";
			if (Config.AMAZON) {
				strTypeH = "http://stats.example/heli/version.php?do=new&type=heli3pro";
			}
			WWW www = new WWW (strTypeH);
			StartCoroutine (WaitForGetRequest (www, 0));
		} else {
			string strTypeH = "http://stats.example/heli/version.php?do=visit&type=heli3";
			if (Config.AMAZON) {
				strTypeH = "http://stats.example/heli/version.php?do=visit&type=heli3pro";
			}
			WWW www = new WWW (strTypeH);
			StartCoroutine (WaitForGetRequest (www, 1));			
		}
	}

}
