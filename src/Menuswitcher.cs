using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using AI;
using CydaNix;
using FirstStrike.Alerts;
using FirstStrike.Player;
using Models;

/// <summary>
/// Sits on the UI camera. Switches the menus by number, shows the game's alerts one at a time
/// through Shell's alert view, pauses the game for tutorials and shows the end-of-game screens.
/// </summary>
public class Menuswitcher : MonoBehaviour, IMenuSwitcher {

	/// <summary>
	/// Values are the menu numbers, the indexes into menus and vectorparents: 6 follows the splash,
	/// 7 is research.
	/// </summary>
	public enum MainMenus {
		Game_2a = 0,
		Pause_2b = 1,
		Results_3a = 2,
		Select_1d = 3,
		Credits_1c = 4,
		Start_1b = 5,
		Title_1a = 6,
		Research_2c = 7
	}

	// The time scale while a tutorial is read: nearly frozen, as for research.
	private const float TUTORIAL_TIMESCALE = 0.01f;
	// The analytics screen hit of each menu, by its number.
	private static readonly string[][] SCREEN_HITS = { AnalyticsCommon.GUA_SCREEN_GAME, AnalyticsCommon.GUA_SCREEN_PAUSE,
		AnalyticsCommon.GUA_SCREEN_RESULTS, AnalyticsCommon.GUA_SCREEN_SELECT, AnalyticsCommon.GUA_SCREEN_CREDITS,
		AnalyticsCommon.GUA_SCREEN_START, AnalyticsCommon.GUA_SCREEN_TITLE, AnalyticsCommon.GUA_SCREEN_RESEARCH };

	public MainMenus currentMenu;
	public GameObject[] menus;
	// The parents of each menu's vector lines, which live outside the menu objects.
	public GameObject[] vectorparents;
	public GameObject wonScreen;
	public GameObject lostScreen;
	public GameObject trueEndingScreen;
	// The menu globe camera and the alliances a swipe steps through on the selection menu.
	public NationRotations menuGlobe;
	public UsedAlliances.AllianceName[] selectableAlliances;
	// The title menu (after the splash) plays the title animation over dummy rockets.
	public Titleanimation titleAnimation;
	public IntroRocketLauncher introRockets;

	private Queue<string[]> pendingAlerts = new Queue<string[]>();
	private bool alertActive;
	private bool tutorialPaused;
	private float timeScaleBeforePause = 1f;
	private bool playerWasPaused;
	// The time scale and the player view's pause from before the pause menu opened.
	private float timeScaleBeforeGamePause = 1f;
	private bool playerWasPausedBeforeGamePause;
	private PlayerView playerView;

	void Start() {
		if (Shell.Instance != null) {
			Shell.Instance.AlertViewEvent += OnAlertViewEvent;
		}
		// The saved record (games, wins, conquests) decides what is unlocked before any menu is used.
		UnlockManager.Instance.LoadState();
		Do_ToMenu((int)currentMenu);
	}

	void OnDestroy() {
		if (Shell.Instance != null) {
			Shell.Instance.AlertViewEvent -= OnAlertViewEvent;
		}
	}

	void Update() {
		// The research menu closes once the player view has left research (chosen or aborted).
		if (currentMenu == MainMenus.Research_2c && GetPlayerView() && playerView.selectedcommand != PlayerView.Command.readyresearch) {
			Do_ToMenu((int)MainMenus.Game_2a);
		}
		ShowNextAlert();
	}

	#region MENUS
	public void Do_ToMenu(int menu) {
		currentMenu = (MainMenus)menu;
		if (menus != null) {
			for (int i = 0; i < menus.Length; i++) {
				if (menus[i]) {
					menus[i].SetActive(i == menu);
				}
			}
		}
		if (vectorparents != null) {
			for (int i = 0; i < vectorparents.Length; i++) {
				if (vectorparents[i]) {
					vectorparents[i].SetActiveRecursively(i == menu);
				}
			}
		}
		if (introRockets) {
			introRockets.launching = menu == (int)MainMenus.Title_1a;
		}
		if (titleAnimation && menu == (int)MainMenus.Title_1a) {
			titleAnimation.StartCoroutine(titleAnimation.Titleanim());
		}
		if (menu == (int)MainMenus.Select_1d) {
			OpenSelection();
		}
		AnalyticsCommon.GUAScreenHit(SCREEN_HITS[menu]);
	}

	/// <summary>
	/// A new selection starts from fresh choices: they are cleared before a match played before is
	/// reset (its super weapon screen with it, so OK stays off), the first unlocked alliance and one
	/// computer enemy are chosen.
	/// </summary>
	private void OpenSelection() {
		GameModel game = Shell.Instance.Game;
		PlayerSelection.Instance.Reset();
		if (game.GetPlayerAlliance() != null) {
			game.ResetGame();
		}
		PlayerSelection.Instance.NumCPUEnemies = 1;
		StepAllianceSelection(1);
	}

	/// <summary>
	/// The selection menu's buttons for the number of computer enemies.
	/// </summary>
	public void Do_NumCPUEnemies(int number) {
		PlayerSelection.Instance.NumCPUEnemies = number;
	}

	/// <summary>
	/// The selection menu's hardcore button turns hardcore mode on and off.
	/// </summary>
	public void Do_Hardcore() {
		PlayerSelection.Instance.HardcoreMode = !PlayerSelection.Instance.HardcoreMode;
	}

	/// <summary>
	/// The start button: starts the match chosen in PlayerSelection (again against the same enemies
	/// when restarting), after resetting a match played before, with the HUD, the fog and input.
	/// </summary>
	public void Do_StartGame(bool isRestarting) {
		GameModel game = Shell.Instance.Game;
		if (game.GetPlayerAlliance() != null) {
			game.ResetGame();
		}
		NormalSpeed();
		game.StartGame(isRestarting);
		PlayerSelection ps = PlayerSelection.Instance;
		AnalyticsCommon.GUAEventHit(isRestarting ? AnalyticsCommon.GUA_EV_GAME_RESTART : AnalyticsCommon.GUA_EV_GAME_START);
		AnalyticsCommon.GUACustomDimPlayerAlliance(AnalyticsCommon.GUA_CUST_DIM_PLAYER_ALLIANCE, ps.AllianceName.ToString());
		AnalyticsCommon.GUACustomMetCPUEnemies(AnalyticsCommon.GUA_CUST_MET_ENEMIES, ps.NumCPUEnemies);
		HUD.Instance.InitAndStart();
		WriteFogAlpha.Instance.StartCoroutine(WriteFogAlpha.Instance.StartFog());
		if (GetPlayerView()) {
			playerView.SetPause(false);
		}
		Do_ToMenu((int)MainMenus.Game_2a);
	}

	/// <summary>
	/// The pause button: opens the pause menu, pauses the game model and the player's input and
	/// stops time, so rockets and builds wait too.
	/// </summary>
	public void Do_PauseGame() {
		AnalyticsCommon.GUAEventHit(AnalyticsCommon.GUA_EV_GAME_PAUSE);
		Shell.Instance.Game.PauseGame();
		timeScaleBeforeGamePause = Time.timeScale;
		Time.timeScale = 0f;
		if (GetPlayerView()) {
			playerWasPausedBeforeGamePause = playerView.GetPause();
			playerView.SetPause(true);
		}
		Do_ToMenu((int)MainMenus.Pause_2b);
	}

	/// <summary>
	/// The pause menu's resume button: the match goes on as it was before the pause.
	/// </summary>
	public void Do_ResumeGame() {
		AnalyticsCommon.GUAEventHit(AnalyticsCommon.GUA_EV_GAME_RESUME);
		Time.timeScale = timeScaleBeforeGamePause;
		if (GetPlayerView()) {
			playerView.SetPause(playerWasPausedBeforeGamePause);
		}
		Shell.Instance.Game.ResumeGame();
		Do_ToMenu((int)MainMenus.Game_2a);
	}

	/// <summary>
	/// The pause menu's quit button: the match is stopped and reset, and the selection opens at
	/// normal speed.
	/// </summary>
	public void Do_QuitGame() {
		AnalyticsCommon.GUAEventHit(AnalyticsCommon.GUA_EV_GAME_QUIT);
		NormalSpeed();
		Do_ToMenu((int)MainMenus.Select_1d);
	}

	/// <summary>
	/// A new match or the selection runs at normal speed, whatever a tutorial or the pause menu left.
	/// </summary>
	private void NormalSpeed() {
		tutorialPaused = false;
		Time.timeScale = 1f;
		Time.fixedDeltaTime = Time.timeScale * 0.02f;
	}

	/// <summary>
	/// The fast play button: the game runs at FAST_PLAY_TIMESCALE until the button is pressed again
	/// or a command changes the time scale (DisableFastPlay).
	/// </summary>
	public void Do_FastPlay() {
		Time.timeScale = Time.timeScale >= AISettings.FAST_PLAY_TIMESCALE ? 1f : AISettings.FAST_PLAY_TIMESCALE;
		Time.fixedDeltaTime = Time.timeScale * 0.02f;
	}

	/// <summary>
	/// The research menu's super weapon buttons: the player's chosen weapon in that slot (0 or 1)
	/// is researched while the alliance has none assigned yet; the menu closes either way.
	/// </summary>
	public void Do_ResearchSuperWeapon(int slot) {
		SuperWeaponTypes type = PlayerSelection.Instance.ChosenWeapons[slot];
		AllianceModel alliance = Shell.Instance.Game.GetPlayerAlliance();
		if (alliance.SuperWeaponManager.AssignedType == SuperWeaponTypes.NONE
			&& alliance.GetTechTree().GetSuperWeaponState(type) == TechTreeSuperWeapon.WeaponStates.CanResearch) {
			alliance.SuperWeaponManager.ResearchSuperWeapon(type);
		}
		if (GetPlayerView()) {
			playerView.AbortResearch();
		}
	}

	/// <summary>
	/// A time scale raised to fast play goes back to normal speed; any other scale is left alone.
	/// </summary>
	public void DisableFastPlay() {
		if (Time.timeScale >= AISettings.FAST_PLAY_TIMESCALE) {
			Time.timeScale = 1f;
			Time.fixedDeltaTime = Time.timeScale * 0.02f;
		}
	}

	/// <summary>
	/// Swiping left steps the selection right (see NationRotations.OnSwipe).
	/// </summary>
	public void Do_SwipeR() {
		StepAllianceSelection(1);
	}

	public void Do_SwipeL() {
		StepAllianceSelection(-1);
	}

	private void StepAllianceSelection(int step) {
		if (selectableAlliances == null || selectableAlliances.Length == 0) {
			return;
		}
		int count = selectableAlliances.Length;
		int index = System.Array.IndexOf(selectableAlliances, PlayerSelection.Instance.AllianceName);
		// With nothing selected yet, the first step lands on the first or the last unlocked alliance.
		if (index < 0) {
			index = step > 0 ? -1 : count;
		}
		// Locked alliances are stepped over.
		for (int i = 0; i < count; i++) {
			index = ((index + step) % count + count) % count;
			if (UnlockManager.Instance.IsAllianceUnlocked(selectableAlliances[index])) {
				PlayerSelection.Instance.AllianceName = selectableAlliances[index];
				if (menuGlobe) {
					menuGlobe.RotateTo(selectableAlliances[index], 1f);
				}
				return;
			}
		}
	}
	#endregion

	#region TUTORIAL PAUSE
	/// <summary>
	/// Nearly freezes the game and stops the player view's input while a tutorial is read. A second
	/// call during the pause does nothing.
	/// </summary>
	public void Do_TutorialPause() {
		if (tutorialPaused) {
			return;
		}
		tutorialPaused = true;
		DisableFastPlay();
		timeScaleBeforePause = Time.timeScale;
		Time.timeScale = TUTORIAL_TIMESCALE;
		Time.fixedDeltaTime = Time.timeScale * 0.02f;
		if (GetPlayerView()) {
			playerWasPaused = playerView.GetPause();
			playerView.SetPause(true);
		}
	}

	/// <summary>
	/// Restores the time scale and the player view's pause from before the tutorial.
	/// </summary>
	public void Do_EndTutorialPause() {
		if (!tutorialPaused) {
			return;
		}
		tutorialPaused = false;
		Time.timeScale = timeScaleBeforePause;
		Time.fixedDeltaTime = Time.timeScale * 0.02f;
		// The results screen keeps input off.
		if (GetPlayerView()) {
			playerView.SetPause(playerWasPaused || currentMenu == MainMenus.Results_3a);
		}
		ShowNextAlert();
	}
	#endregion

	#region IMenuSwitcher
	public void ShowTrueEndingAnimation() {
		if (menuGlobe) {
			menuGlobe.SetTrueWinRotate(true);
		}
		ShowResult(trueEndingScreen);
	}

	public void ShowGamoverLostAnimation() {
		ShowResult(lostScreen);
	}

	public void ShowGamoverWonAnimation() {
		ShowResult(wonScreen);
	}

	/// <summary>
	/// Alerts wait while another alert is open or a tutorial pause runs, then show in order.
	/// </summary>
	public void RequestAlert(MenuSwitcherAlert alert) {
		pendingAlerts.Enqueue(new string[] { alert.Headline, alert.Text });
		ShowNextAlert();
	}

	public void RequestSurrenderAlert(SurrenderAlert alert) {
		pendingAlerts.Enqueue(new string[] { alert.Headline, alert.Text });
		ShowNextAlert();
	}
	#endregion

	/// <summary>
	/// Reveals text in textMesh a character at a time, one per delay seconds of real time, so a
	/// slowed game does not slow it. A scrambled character stands at the end until all is shown.
	/// </summary>
	public IEnumerator DecodeText(string text, tk2dTextMesh textMesh, float delay) {
		if (text == null) {
			text = string.Empty;
		}
		float start = Time.realtimeSinceStartup;
		int shown = -1;
		while (textMesh && shown < text.Length) {
			int count = text.Length;
			if (delay > 0f) {
				count = System.Math.Min(text.Length, (int)((Time.realtimeSinceStartup - start) / delay) + 1);
			}
			if (count != shown) {
				shown = count;
				string scrambled = shown < text.Length ? ((char)Random.Range(33, 91)).ToString() : string.Empty;
				textMesh.text = text.Substring(0, shown) + scrambled;
				textMesh.Commit();
			}
			if (shown < text.Length) {
				yield return null;
			}
		}
	}

	private void ShowResult(GameObject screen) {
		Do_ToMenu((int)MainMenus.Results_3a);
		// The results screen replaces the game, so the player view takes no more input.
		if (GetPlayerView()) {
			playerView.SetPause(true);
		}
		GameObject[] screens = { wonScreen, lostScreen, trueEndingScreen };
		foreach (GameObject s in screens) {
			if (s) {
				s.SetActive(s == screen);
			}
		}
		if (screen) {
			Animation anim = screen.GetComponent<Animation>();
			if (anim) {
				anim.Play();
			}
		}
	}

	private void ShowNextAlert() {
		if (pendingAlerts.Count == 0 || alertActive || tutorialPaused || Shell.Instance == null) {
			return;
		}
		string[] alert = pendingAlerts.Dequeue();
		Shell.Instance.ShowAlertView(alert[0], alert[1], null, label => Shell.Instance.HideAlertView());
	}

	private void OnAlertViewEvent(object sender, System.EventArgs e) {
		alertActive = ((Shell.AlertViewEventArgs)e).IsActive;
	}

	private PlayerView GetPlayerView() {
		if (!playerView) {
			playerView = FindObjectOfType<PlayerView>();
		}
		return playerView;
	}
}
