using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// The menus and visuals around the match: the splash over the start menu, the title, the
/// selection menu (menu globe, swipe, super weapons, localized labels), the fonts per language, the
/// expansion-file loader and the debug helpers. Returns the new roots for the activation pass.
/// </summary>
public static partial class Scene {
	static List<GameObject> BuildMenuScreens(Objects o) {
		var roots = new List<GameObject>();
		Menuswitcher ms = o.Menus;
		Transform start = ms.menus[(int)Menuswitcher.MainMenus.Start_1b].transform;
		Transform title = ms.menus[(int)Menuswitcher.MainMenus.Title_1a].transform;
		GameObject select = ms.menus[(int)Menuswitcher.MainMenus.Select_1d];
		select.SetActive(false); // its scripts need the game model, so they wake when the menu opens

		// Splash over the start menu (on the UI camera, which stays active), then the title with its
		// animation; a tap on the title and the start menu's play button lead on to the selection,
		// its credits button to the credits and back.
		LoadingScreen splash = Go("LoadingScreen", ms.transform).AddComponent<LoadingScreen>();
		splash.Meetload = new Texture2D(64, 48);
		splash.blackmatte = new Texture2D(64, 48);
		splash.fussverkehr = new Texture2D(64, 48);
		Titleanimation anim = Go("TitleAnimation", ms.transform).AddComponent<Titleanimation>();
		Transform at = anim.transform;
		anim.logo = Hide(Sprite(at, "Logo"));
		anim.earth = Sprite(at, "Earth");
		anim.letters = Enumerable.Range(1, 5).Select(i => Hide(Sprite(at, "Letter" + i))).ToArray();
		anim.letterdelay = new float[] { 0, 1, 2, 3, 4 };
		anim.lines = new[] { Hide(Sprite(at, "LineL")), Hide(Sprite(at, "LineR")) };
		anim.theclaims = new[] { Label(at, "Claim1", "claim one"), Label(at, "Claim2", "claim two") };
		anim.versionumber = Hide(Sprite(at, "Version"));
		anim.touchstart = Label(at, "TouchStart", "touch to start");
		ms.titleAnimation = anim;
		ms.introRockets = (IntroRocketLauncher)Resources.FindObjectsOfTypeAll(typeof(IntroRocketLauncher))[0];
		Button(title, "Touch", o).OnClick += () => ms.Do_ToMenu((int)Menuswitcher.MainMenus.Start_1b);
		Button(start, "Play", o).OnClick += () => ms.Do_ToMenu((int)Menuswitcher.MainMenus.Select_1d);
		Button(start, "Credits", o).OnClick += () => ms.Do_ToMenu((int)Menuswitcher.MainMenus.Credits_1c);
		Button(ms.menus[(int)Menuswitcher.MainMenus.Credits_1c].transform, "CreditsBack", o).OnClick += () => ms.Do_ToMenu((int)Menuswitcher.MainMenus.Start_1b);
		// In the match: pause and fast play; in the pause menu: resume and quit; on the results
		// screen: play again against the same enemies, or back to the selection.
		Transform match = ms.menus[(int)Menuswitcher.MainMenus.Game_2a].transform, pause = ms.menus[(int)Menuswitcher.MainMenus.Pause_2b].transform;
		Transform results = ms.menus[(int)Menuswitcher.MainMenus.Results_3a].transform;
		Button(match, "Pause", o).OnClick += ms.Do_PauseGame;
		Button(match, "FastPlay", o).OnClick += ms.Do_FastPlay;
		Button(pause, "Resume", o).OnClick += ms.Do_ResumeGame;
		Button(pause, "Quit", o).OnClick += ms.Do_QuitGame;
		Button(results, "PlayAgain", o).OnClick += () => ms.Do_StartGame(true);
		Button(results, "BackToSelection", o).OnClick += () => ms.Do_ToMenu((int)Menuswitcher.MainMenus.Select_1d);

		// Selection: the menu globe camera turned by swipes, spinning planet and moon.
		GameObject globe = Go("MenuGlobe", select.transform);
		globe.AddComponent<Camera>();
		NationRotations rotations = globe.AddComponent<NationRotations>();
		rotations.swiper = globe.AddComponent<SwipeRecognizer>();
		ms.menuGlobe = rotations;
		Go("Planet", select.transform).AddComponent<PlanetRotate>().speed = 10;
		Go("Moon", select.transform).AddComponent<orbit>();

		// The number of computer enemies (1 up to the other alliances) and hardcore mode.
		for (int i = 1; i < ms.selectableAlliances.Length; i++) {
			int number = i;
			Button(select.transform, "Enemies" + number, o).OnClick += () => ms.Do_NumCPUEnemies(number);
		}
		Button(select.transform, "Hardcore", o).OnClick += ms.Do_Hardcore;

		// The two super weapons, one button per weapon; OK starts the match.
		SuperWeaponScreen sws = Go("SuperWeapons", select.transform).AddComponent<SuperWeaponScreen>();
		Transform st = sws.transform;
		sws.whiteColor = Color.white;
		sws.orangeColor = new Color(1f, 0.5f, 0f);
		sws.weaponName = new[] { Text(st, "Name1"), Text(st, "Name2") };
		sws.weaponDescription = new[] { Text(st, "Description1"), Text(st, "Description2") };
		sws.weaponSprite = new[] { Sprite(st, "Weapon1"), Sprite(st, "Weapon2") };
		sws.highlighters = new[] { Go("Highlight1", st), Go("Highlight2", st) };
		sws.treesprites = Enumerable.Range(1, 6).Select(i => Sprite(st, "Tree" + i)).ToArray();
		sws.lines = Enumerable.Range(1, 8).Select(i => Sliced(st, "Line" + i)).ToArray();
		tk2dUIItem ok = Button(st, "SuperWeaponsOK", o);
		ok.gameObject.AddComponent<Collider>();
		sws.okButton = Sprite(ok.transform, "Sprite");
		ok.OnClick += () => ms.Do_StartGame(false);
		foreach (SuperWeaponTypes type in Enum.GetValues(typeof(SuperWeaponTypes)).Cast<SuperWeaponTypes>().Where(t => t != SuperWeaponTypes.NONE)) {
			tk2dUIItem b = Button(st, "SuperWeapon_" + type, o);
			b.gameObject.AddComponent<Collider>();
			tk2dSprite face = Sprite(b.transform, "Button");
			Sprite(b.transform, "Lock");
			SuperWeaponButton swb = b.gameObject.AddComponent<SuperWeaponButton>();
			swb.weaponType = type;
			swb.unselectedID = face.GetSpriteIdByName(type + "_Idle");
			swb.selectedID = face.GetSpriteIdByName(type + "_CanUse");
		}

		// Labels from the string table; the fonts of each language (the white and blue standard ones
		// are set with the font switcher).
		FontSwitcher fonts = (FontSwitcher)Resources.FindObjectsOfTypeAll(typeof(FontSwitcher))[0];
		fonts.ruWhite = new tk2dFontData { name = "font_ru_white" };
		fonts.ruBlue = new tk2dFontData { name = "font_ru_blue" };
		fonts.cnTraditionalWhite = new tk2dFontData { name = "font_cnt_white" };
		fonts.cnTraditionalBlue = new tk2dFontData { name = "font_cnt_blue" };
		fonts.cnSimplifiedWhite = new tk2dFontData { name = "font_cns_white" };
		fonts.cnSimplifiedBlue = new tk2dFontData { name = "font_cns_blue" };
		Text(select.transform, "SelectHeadline").gameObject.AddComponent<LocalizeThis>().myID = "06_TM_SelectSuperweapon";
		tk2dTextMesh missions = Text(select.transform, "Missions");
		missions.font = fonts.standardBlue;
		LocalizeThis loc = missions.gameObject.AddComponent<LocalizeThis>();
		loc.myID = "04_M_winx2";
		loc.prefix = loc.suffix = " / ";
		loc.locPrefix = "04_M_win";
		loc.locSuffix = "v13_04_HC_win";

		// The attack rings' shadows show only when a ring is drawn.
		foreach (GameObject shadow in ((GraphicsManager)Resources.FindObjectsOfTypeAll(typeof(GraphicsManager))[0])._attackRings.GetComponent<ringadjuster>().shadows) {
			shadow.GetComponent<Renderer>().enabled = false;
		}

		// The Android expansion-file loader and the debug helpers.
		GameObject loader = Go("Loader", null);
		roots.Add(loader);
		loader.AddComponent<Loader.FetchOBB>().skin = new GUISkin();
		GameObject debug = Go("Debug", null);
		roots.Add(debug);
		debug.AddComponent<MenuswitcherDump>();
		debug.AddComponent<vectrositytest>();
		debug.AddComponent<vectorlinks>().lineMat = plain;
		debug.AddComponent<directiontest>().rockettarget = o.Nations[0].transform;
		roots.Add(SatellitePath(o));
		return roots;
	}

	static T Hide<T>(T c) where T : Component {
		c.GetComponent<Renderer>().enabled = false;
		return c;
	}

	static tk2dTextMesh Label(Transform parent, string name, string text) {
		tk2dTextMesh t = Text(parent, name);
		t.text = text;
		Rend(t.gameObject).enabled = false;
		return t;
	}

	// The stand-alone satellite orbit prototype, from the last nation's alliance over the first nation.
	static GameObject SatellitePath(Objects o) {
		GameObject go = Go("SatellitePath", null);
		SattelitePath p = go.AddComponent<SattelitePath>();
		p.targetNation = o.Nations[0];
		p.shootingAlliance = Resources.FindObjectsOfTypeAll(typeof(AllianceView)).Cast<AllianceView>()
			.First(a => a.assignedAllianceName == o.Nations.Last().legacyAllianceName);
		p.myHinge = Go("Hinge", go.transform).transform;
		p.MyABHinge = Go("ABHinge", p.myHinge).transform;
		p.theSatelite = Go("Satellite", p.MyABHinge);
		p.theSatelite.transform.localPosition = new Vector3(0, 0, 47);
		p.particleCharger = Go("Charger", p.theSatelite.transform);
		p.particleFire = Go("Fire", p.theSatelite.transform);
		p.particleReady = Go("Ready", p.theSatelite.transform);
		p.satAnimator = p.theSatelite.AddComponent<Animator>();
		p.thePod = Go("Pod", p.theSatelite.transform);
		p.theDetach = PodDetach("SatellitePodDetach");
		return go;
	}
}
