/*
 * Android loader that makes sure the game's main expansion file is present before going on to
 * scene_0. Start checks the platform and storage, then either shows a download prompt or begins
 * waiting at once. loadLevel polls every half second until a main file path appears, loads that
 * file once through the WWW cache, and on success loads the next scene. OnGUI draws the prompt,
 * the download button and any error at the top of the screen.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Loader {
public class FetchOBB : MonoBehaviour
{
	public GUISkin skin;
	string expPath;
	bool downloadStarted;
	string originalAssetBundleName = "ch.elladex.games.firststrike";
	string nextScene = "scene_0";
	bool showDL = false;
	string errorMessage = "An ERROR occurred. Please try again later.";
	bool showError = false;
	
	void OnGUI ()
	{
		GUI.skin = skin;
		
		if (showError) {
			GUI.Label(new Rect(10, 10, (Screen.width-10), 20), errorMessage);
		}
		if (showDL) {
			GUI.Label(new Rect(Screen.width / 2 - 180, Screen.height / 4 - 20, 360, 45), "FirstStrike needs to download approximately 60 MB of game content.");
			GUI.Label(new Rect(Screen.width / 2 - 180, Screen.height / 4 + 35, 360, 100), "It's recommended to use a WIFI connection.", "blueLabel");
			
			// The button is drawn every frame while showDL is true, so each click starts another
			// polling coroutine; the downloadStarted flag lets only one of them load the file.
			if (GUI.Button(new Rect(Screen.width / 2 - 80, Screen.height / 2 + 50, 160, 40), "Start Download")) {
				GooglePlayDownloader.FetchOBB();
				StartCoroutine(loadLevel());	// otherwise he starts loading single level -> crash
			}
		}
	}
	
	void Start()
	{
		if (!GooglePlayDownloader.RunningOnAndroid())
		{
			// OnGUI shows the message; a GUI.Label here would show nothing.
			errorMessage = "Use GooglePlayDownloader only on an Android device!";
			showError = true;
			return;
		}
		
		expPath = GooglePlayDownloader.GetExpansionFilePath();
		// A null path means external storage can't be used, so the only result is an error
		// message.
		if (expPath == null)
		{
			errorMessage = "External storage is not available!";
			showError = true;
		}
		else
		{
			string mainPath = GooglePlayDownloader.GetMainOBBPath(expPath);
			
			if (mainPath == null) {
				// Main file is not downloaded => ask user
				showDL = true;
			}
			else {
				StartCoroutine(loadLevel());
			}
		}
	}
	
	public IEnumerator loadLevel() {
		string mainPath;
		do {
			yield return new WaitForSeconds(0.5f);
			mainPath = GooglePlayDownloader.GetMainOBBPath(expPath);
		} while (mainPath == null);
		
		// The first poller to find the file sets the flag; any other poller that finds the file
		// afterwards ends without loading.
		if(!downloadStarted) {
			downloadStarted = true;
			string uri = "file://" + mainPath;
			// The file is loaded through the cache with version 0.
			WWW www = WWW.LoadFromCacheOrDownload(uri, 0);
			
			yield return www;
			
			if (www.error != null) {
				if (www.error != null) {
					errorMessage = www.error;
				}
				// OnGUI shows the error, and Start Download can try again.
				showError = true;
				// Clearing the flag lets a later Start Download click load the file again.
				downloadStarted = false;
			} else {
				Application.LoadLevel(nextScene);
			}
		}
	}
}
}
