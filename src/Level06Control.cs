/*
 * Sets up a level with no wave logic. On start it resolves the level index and unlocks and saves
 * the level the same way as the wave level does, then switches the background music to track 1,
 * starts a volume fade and lowers the pitch. The public methods are button handlers for restart,
 * main menu and continue. Continue shows an app-rating prompt the first time and goes straight to
 * the next level after that, and GameControl.buttonLock is held while a continue press is handled
 * so repeat presses are ignored.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class Level06Control : MonoBehaviour {

	public static Level06Control control;

	public bool tablesFlipped;

	public bool goalAchieved1 = false;
	public bool goalAchieved2 = false;

	public string 	dialogStatus 	= string.Empty;
	public string 	m_title 		= "Having Fun?";
	public string	m_message 		= "Hi, Mira and Jonas from the Brightleaf Studio team here! Please help us out and rate Salad Hunt so we can continue to make new levels and power ups for all of our players!";
	public string[] m_buttons 		= new string[] {"I want more levels and power ups!", "...but I found a bug", "Nah, busy"};
	public string feedbackURL		= "https://www.brightleafstudio.example/feedback/";

	// Use this for initialization
	void Start () {
		control = this;

		//Check unique level ID

		string currentSceneName;

		// The same index lookup as in the wave level, but here currentLevelName is set only when
		// the lookup branch finds a match.
		if (GameControl.control.currentLevel < 0) {

			currentSceneName = SceneManager.GetActiveScene ().name;

			for (int i = 0; i < ScreenManager.control.levelList.Count; i++) {

				if(ScreenManager.control.levelList[i].levelSceneName == currentSceneName) {

					GameControl.control.currentLevel = i;
					GameControl.control.currentLevelName = currentSceneName;
					break;
				}
			}

		} else {

			currentSceneName = ScreenManager.control.levelList [GameControl.control.currentLevel].levelSceneName;

		}

		//Level Save status


		bool exists = false;

		// Every session entry with this scene name is marked unlocked, and a new entry is added
		// below if none matched.
		for(int i = 0; i < GameControl.control.CurrentSessionData.Count; i++){ 
			if(GameControl.control.CurrentSessionData [i].levelSceneName == currentSceneName){

				GameControl.control.CurrentSessionData [i].Unlocked = true;
				exists = true;
			}
		}

		if(exists == false){

			SaveData lData = new SaveData ();

			lData.Level = GameControl.control.currentLevel;
			lData.levelSceneName = currentSceneName;
			lData.Unlocked = true;

			GameControl.control.CurrentSessionData.Add (lData);
		}

		//SAVE PLAYER DATA OVER
		int currentSceneIndex = GameControl.control.getSceneIndex(currentSceneName);
		int savedSceneIndex = 0;
		// The save file's entry for this scene is replaced by the session entry, or the session
		// entry is appended when the file has none.
		SaveFile save = SaveFile.Load(false, false);

		//if there are levels in the save list, find the corresponding index
		if (save.SaveDataList.Count > 0) {
			savedSceneIndex = save.getSceneIndex (currentSceneName);
			if (savedSceneIndex >= 0) {//Update scene save
				save.SaveDataList [savedSceneIndex] = GameControl.control.CurrentSessionData [currentSceneIndex];//currentSceneIndex
			} else {//Scene not found, save to te list
				save.SaveDataList.Add (GameControl.control.CurrentSessionData [currentSceneIndex]);
			}
		} else {//No levels in list, create one
			save.SaveDataList.Add(GameControl.control.CurrentSessionData[currentSceneIndex]);
		}

		GameControl.control.CurrentSessionData [currentSceneIndex].levelAttempts++;

		save.Save();

		GameControl.control.currentTrack = 1;
		// bgm is indexed by currentTrack, so the array needs at least two clips.
		GameControl.control.bgmSource.clip = GameControl.control.bgm[GameControl.control.currentTrack];
		GameControl.control.bgmSource.Play();
		StartCoroutine(GameControl.control.audioVolumeUp(0.5f, 4f));
		GameControl.control.bgmSource.pitch = 0.9f;
	}

	public void resetLevel () {
		SceneManagerButton.control.toRestartLevel ();
	}

	public void gotomainmenu(){
		ScreenManager.control.toMenu ();
	}

	public void buttonContinue () {

		// Presses that arrive while buttonLock is set do nothing.
		if (!GameControl.control.buttonLock) {

			GameControl.control.buttonLock = true;

			int rateMyApp = 0;

			// A missing key reads as 0, so the rating prompt is shown. After the first prompt the
			// key is 1 and continue goes straight to the next level.
			if (PlayerPrefs.HasKey ("rateMyApp")) {
				rateMyApp = PlayerPrefs.GetInt ("rateMyApp");
			}

			if (rateMyApp == 0) {
				StartCoroutine (AppRating ());
			} else {
				GameControl.control.buttonLock = false;
				SceneManagerButton.control.toNextLevel ();
			}

		}
	}

	public void OpenRateMyApp () {

		// The review is requested only when the plugin settings enable rating, but AppRating
		// stores the flag either way.
		if (VoxelBusters.NativePlugins.NPSettings.Utility.RateMyApp.IsEnabled) {

			NPBinding.Utility.RateMyApp.AskForReviewNow();

		}	

	}

	IEnumerator AppRating () { 

		OpenRateMyApp ();

		// The flag is stored and the lock released before the 0.5 second wait, after which the
		// next level loads.
		PlayerPrefs.SetInt ("rateMyApp", 1);
		GameControl.control.buttonLock = false;

		yield return new WaitForSeconds (0.5f);

		SceneManagerButton.control.toNextLevel ();
	
	}
}
