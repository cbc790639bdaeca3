/*
 * Draws the main menu with Unity's immediate-mode GUI and sends the player to one of three play
 * modes, a sliding settings strip, a help overlay or a quit dialog. Start restores the sound and
 * music choices from PlayerPrefs and preloads twelve loader frames. It also starts a three-second
 * promo-icon shuffle and a coroutine that cycles the loader frames. OnGUI picks what to draw from
 * the flags isQuit, isLoading, isHelpShown and isSettingsOpened. Picking a mode stores it in
 * Constants.CURRENT_MODE, shows the loading screen for three seconds, then loads the "Game Play"
 * scene.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[System.Serializable]
public class MainMenu : MonoBehaviour
{

	private float native_width ;
	private float native_height ;
	/// <summary>
	/// The settings strip's drawn width, groupWidth, eases toward targetWidth each GUI pass.
	/// </summary>
	float targetWidth;
	float groupWidth;
	bool isHelpShown;
	bool isQuit;
	bool isLoading;
	bool isSettingsOpened;
	public GameObject objLoader;


	public AudioClip buttonClick ;
	public GUIStyle btnTryMe;
	public GUIStyle btnTimeAttack ;
	public GUIStyle btnTargetMode;
	public GUIStyle btnRandomMode;
	public GUIStyle btnQuit ;
	public GUIStyle btnQuit2 ;
	public GUIStyle contentLabel;
	public GUIStyle emptyStyle;


	public Vector2 scrollPosition = Vector2.zero;

	public Texture bg ;
	public Texture loadingBg ;
	public Texture settingBg ;

	public Texture btnSetting ;
	public Texture btnHelp ;
	public Texture help ;
	public Texture helpTex ;
	public Texture quit_bg ;
	public Texture quit_heading ;

	public Texture soundOn ;
	public Texture soundOff ;
	public Texture musicOn ;
	public Texture musicOff ;

	Texture soundOnOff ;
	Texture musicOnOff ;
	Texture loadingTex;
	/// <summary>
	/// Filled in Start from Resources "Loader/1" to "Loader/12" and cycled by UpdateLoadingTex.
	/// </summary>
	Texture[] loadingTexs = new Texture[12];

	/// <summary>
	/// Index into both gameIcons and gameLinks, so the two arrays must line up entry for entry.
	/// </summary>
	int gameIndex = 0;
	int tempIndex;
	public Texture2D[] gameIcons;
	public string[] gameLinks;

	// Use this for initialization
	public void Start ()
	{
		// WaitForSeconds uses scaled time, so a timeScale of 0 would stall both the loader
		// animation and ShowLoading.
		Time.timeScale = 1 ;
		native_width = 1280;
		native_height = 800;

		soundOnOff = soundOn ;
		musicOnOff = musicOn ;

		Constants.SHOULD_SKIP = false ;

		// GetString returns an empty string for a missing key, so if either key is missing both
		// are reset to "ON".
		if(PlayerPrefs.GetString(Constants.SOUND) .Equals( string.Empty) || PlayerPrefs.GetString(Constants.MUSIC).Equals(string.Empty))
		{
			PlayerPrefs.SetString(Constants.SOUND,"ON");
			PlayerPrefs.SetString(Constants.MUSIC,"ON");
		}

		if(PlayerPrefs.GetString(Constants.SOUND).Equals("ON"))  soundOnOff = soundOn ;
		else soundOnOff = soundOff ;

		if(PlayerPrefs.GetString(Constants.MUSIC).Equals ("ON")) musicOnOff = musicOn ;
		else musicOnOff = musicOff ;

		isHelpShown = false ;
		if(!PlayerPrefs.GetString(Constants.MUSIC).Equals ("ON"))
		{
			// Needs an object named "BgSound" with an AudioSource in the scene.
			GameObject bgSound = GameObject.Find ("BgSound") ; 
			bgSound.GetComponent<AudioSource>().mute = true ;
		}


		// x runs from 1 to 12 for the resource names and fills array slots 0 to 11.
		for (int x = 1; x <= 12; x++)
						loadingTexs [x - 1] = (Texture)Resources.Load ("Loader/" + x, typeof(Texture));


		isLoading = false ;

		isQuit = false ;
		// Shuffles the promo icon at once and then every three seconds.
		InvokeRepeating("UpdateInAppPromtion",0,3);
		StartCoroutine(UpdateLoadingTex());
	}

	// Update is called once per frame
	public void  Update (){
		// Escape only opens the quit dialog; its buttons close it.
		if(Input.GetKeyUp(KeyCode.Escape))
		{
			isQuit = true ;
			if(PlayerPrefs.GetString(Constants.SOUND).Equals ("ON")) GetComponent<AudioSource>().PlayOneShot(buttonClick);
		}
	}
	public void OnGUI ()
	{
		GUI.DrawTexture(new Rect(Screen.width * 0, Screen.height * 0, Screen.width * 1, Screen.height * 1), bg) ;
		if (!isQuit && !isLoading)
		{ 

			// With help open, every button drawn before GUI.enabled is reset below is disabled, so
			// only the help overlay's close button responds.
			if(isHelpShown) GUI.enabled = false ;
			if (GUI.Button (new Rect (Screen.width * 0.85f, Screen.height * 0, Screen.width * 0.15f, Screen.height * 0.3f),string.Empty, btnTryMe)) 
			{
				Application.OpenURL ("https://play.google.com/store/apps/developer?id=Sample+Studio");
			}

			if(GUI.Button(new Rect(Screen.width * 0.025f , Screen.height* 0.025f,Screen.width * 0.075f,Screen.height * 0.125f),btnSetting,emptyStyle))
			{
				if(PlayerPrefs.GetString(Constants.SOUND).Equals ("ON")) GetComponent<AudioSource>().PlayOneShot(buttonClick);
				// Opening resets groupWidth to 0 so the strip grows from nothing. Closing hides it
				// at once, because the block below runs only while the strip is open.
				isSettingsOpened =!isSettingsOpened ;
				if (isSettingsOpened) 
				{
					targetWidth = Screen.width*.32f;
					groupWidth=0;
				}
				else targetWidth = 0;
			}

			if(isSettingsOpened)
			{
				// Each pass closes a deltaTime share of the gap. On a 1280-wide screen the target
				// is 409.6, so at 60 fps (t about 0.0167) the first pass gives about 6.8.
				groupWidth =Mathf.Lerp(groupWidth, targetWidth,Time.deltaTime*1);

				// The group clips its children and its buttons use group-local positions, so each
				// button appears only once the strip is wide enough to reach it.
				Rect grpPosNSize = new Rect(Screen.width*.075f ,Screen.height * 0.025f ,groupWidth ,Screen.height * 0.125f);
				GUI.BeginGroup(grpPosNSize);
				GUI.DrawTexture(new Rect(0 , 0 ,grpPosNSize.width ,grpPosNSize.height ), settingBg);

				if(GUI.Button(new Rect(Screen.width * 0.05f , Screen.height* 0.01f,Screen.width * 0.075f,Screen.height * 0.1f),soundOnOff,emptyStyle))
				{
					// The click plays only when sound is being switched back on; switching it off
					// is silent.
					if(!PlayerPrefs.GetString(Constants.SOUND).Equals ("ON")) GetComponent<AudioSource>().PlayOneShot(buttonClick);
					if(PlayerPrefs.GetString(Constants.SOUND).Equals("ON"))
					{
						soundOnOff = soundOff ;
						PlayerPrefs.SetString(Constants.SOUND,"OFF") ;
					}
					else
					{
						soundOnOff = soundOn ;
						PlayerPrefs.SetString(Constants.SOUND,"ON") ;
					}
				}


				if(GUI.Button(new Rect(Screen.width * 0.14f , Screen.height* 0.01f,Screen.width * 0.075f,Screen.height * 0.1f),musicOnOff,emptyStyle))
				{
					if(PlayerPrefs.GetString(Constants.SOUND).Equals ("ON")) GetComponent<AudioSource>().PlayOneShot(buttonClick);
					if(PlayerPrefs.GetString(Constants.MUSIC).Equals("ON"))
					{
						musicOnOff = musicOff ;
						PlayerPrefs.SetString(Constants.MUSIC,"OFF") ;
						GameObject bgSound = GameObject.Find ("BgSound") ; 
						bgSound.GetComponent<AudioSource>().mute = true ;
					}
					else
					{
						musicOnOff = musicOn ;
						PlayerPrefs.SetString(Constants.MUSIC,"ON") ;
						GameObject bgSound = GameObject.Find ("BgSound") ; 
						bgSound.GetComponent<AudioSource>().mute = false ;
					}
				}

				if(GUI.Button(new Rect(Screen.width * 0.23f , Screen.height* 0.01f,Screen.width * 0.075f,Screen.height * 0.1f),btnHelp,emptyStyle))
				{
					// Help also sets the ShowUnityAd flag before opening the overlay.
					PlayerPrefs.SetInt("ShowUnityAd",1);
					if(PlayerPrefs.GetString(Constants.SOUND).Equals ("ON")) GetComponent<AudioSource>().PlayOneShot(buttonClick);
							isHelpShown = true ;

				}



				GUI.EndGroup();


				
			}
			
			// The three mode buttons share one pattern. ShowLoading starts before the mode is set,
			// but it waits three seconds before loading, so the mode is already stored by then.
			if (GUI.Button (new Rect (Screen.width * 0.625f, Screen.height * 0.45f, Screen.width * 0.3f, Screen.height*0.125f),string.Empty, btnTargetMode)) 
			{
				if(PlayerPrefs.GetString(Constants.SOUND).Equals("ON")) GetComponent<AudioSource>().PlayOneShot(buttonClick);
				StartCoroutine(ShowLoading()) ;
				Constants.CURRENT_MODE = "TargetMode" ;
				PlayerPrefs.SetInt("ShowAdmob",1);
			}

			if (GUI.Button (new Rect (Screen.width * 0.625f, Screen.height * 0.6f, Screen.width * 0.3f, Screen.height*0.125f),string.Empty, btnRandomMode)) 
			{

				if(PlayerPrefs.GetString(Constants.SOUND).Equals("ON")) GetComponent<AudioSource>().PlayOneShot(buttonClick);
				StartCoroutine(ShowLoading()) ;
				Constants.CURRENT_MODE = "RandomMode" ;
				PlayerPrefs.SetInt("ShowAdmob",1);

			}

			if (GUI.Button (new Rect (Screen.width * 0.625f, Screen.height * 0.75f, Screen.width * 0.3f, Screen.height*0.125f),string.Empty, btnTimeAttack)) 
			{
				if(PlayerPrefs.GetString(Constants.SOUND).Equals("ON")) GetComponent<AudioSource>().PlayOneShot(buttonClick);
				StartCoroutine(ShowLoading()) ;
				Constants.CURRENT_MODE = "TimeAttackMode" ;
				PlayerPrefs.SetInt("ShowAdmob",1);
			}


			GUI.enabled = true;
			if(isHelpShown)
			{
				Rect grpPosNSize = new Rect(Screen.width*.1f ,Screen.height * 0.125f ,Screen.width * .8f ,Screen.height * 0.7f);
				GUI.BeginGroup(grpPosNSize);
				GUI.DrawTexture(new Rect(Screen.width * 0 , Screen.height* 0.025f,Screen.width * .8f,Screen.height * .7f),helpTex) ;
				// This is the close button at the panel's top right; it sits inside the group, so
				// it is placed in group-local coordinates.
				if(GUI.Button(new Rect(Screen.width * 0.7f , Screen.height* 0.025f,Screen.width * 0.1f,Screen.height*0.1f),string.Empty,emptyStyle))
					isHelpShown = false ;

				
				// The content rect matches the help texture's pixel size, so the view scrolls only
				// when that texture is larger than the viewport.
				scrollPosition = GUI.BeginScrollView (new Rect (Screen.width * 0.01f,  Screen.height*.15f, (Screen.width * 0.78f), (Screen.height * 0.525f)), scrollPosition, new Rect (0, 0, help.width, help.height));
				GUI.DrawTexture(new Rect(0 , 0,help.width,help.height),help) ;
				GUI.EndScrollView();

				GUI.EndGroup();
				
			}
		}

		
		// The menu block above is skipped while isQuit is set, so only the dialog is interactive.
		if(isQuit)
		{
			GUI.Box (new Rect (0, 0, native_width , native_height ), string.Empty);
			GUI.DrawTexture(new Rect(Screen.width * .2f, Screen.height * 0.25f,Screen.width * .6f,Screen.height * .5f),quit_bg) ;
			GUI.DrawTexture(new Rect(Screen.width * .25f, Screen.height * 0.375f,Screen.width * .5f,Screen.height * .075f),quit_heading) ;

			if(GUI.Button (new Rect (Screen.width * .3f, Screen.height * .5f, Screen.width * .175f, Screen.height *  .075f), string.Empty, btnQuit2)) 
			{
				isQuit = false ;
				if(PlayerPrefs.GetString(Constants.SOUND).Equals("ON")) GetComponent<AudioSource>().PlayOneShot(buttonClick);

			}

			if(GUI.Button (new Rect (Screen.width * .3f, Screen.height * .6f, Screen.width * .175f, Screen.height *  .075f), string.Empty, btnQuit)) 
				Application.Quit ();



			// Shows whichever promo UpdateInAppPromtion last picked and opens that promo's link.
			if (GUI.Button (new Rect (Screen.width * 0.55f , Screen.height* 0.475f,Screen.width * .125f,Screen.height * .250f ), gameIcons[gameIndex], emptyStyle)) 
				Application.OpenURL( string.Empty + gameLinks[gameIndex] );
		}


		// Loading

		if(isLoading)
		{
			// Covers the whole screen; the menu block is skipped while isLoading is set.
			GUI.DrawTexture(new Rect(Screen.width * 0 , Screen.height* 0,Screen.width * 1,Screen.height * 1 ), loadingBg);
			GUI.DrawTexture(new Rect(Screen.width * .85f , Screen.height* .4f,Screen.width * .115f,Screen.height * .2f ), loadingTex);
		}
	}

	public void  UpdateInAppPromtion() {
		// With fewer than two icons no different index exists and the loop below would never end.
		if (gameIcons == null || gameIcons.Length < 2) return;
		while (true) {

			// Random.Range with ints excludes the maximum. For example, with 3 icons and gameIndex
			// 1, it draws from 0 to 2 until it gets 0 or 2.
			tempIndex = Random.Range (0, gameIcons.Length);
			if (tempIndex != gameIndex) {
				break;
			}
		} 
		gameIndex = tempIndex;
		

	}


	/// <summary>
	/// Shows each of the 12 frames for at least 0.01 s (in practice at least one frame), then
	/// CallAgain starts a fresh run, so the animation loops for the object's lifetime.
	/// </summary>
	public IEnumerator  UpdateLoadingTex() {
		for (int i = 0; i < 12; i++) {
			loadingTex = loadingTexs[i];
			yield return new WaitForSeconds(0.01f);
		}
		CallAgain ();

	}

	public void  CallAgain (){
		StartCoroutine(UpdateLoadingTex());
		
	}



	
	public IEnumerator  ShowLoading()
	{
	
		// The flag is set first so the very next GUI pass shows the loading screen and hides the
		// menu buttons.
		isLoading = true ;
		yield return new WaitForSeconds (3) ;
		Application.LoadLevel ("Game Play") ;

	}
	
}
