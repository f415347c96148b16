using UnityEngine;

/// <summary>
/// The radial menu around a selected nation. It only shows and hides its buttons; the buttons are
/// PlayerView's wired buttons, routed by name ("SelectAttack_", "BuildRequest2", ...).
/// </summary>
public class radialmaster : MonoBehaviour {
	// In the order of StartMenu's flags: attack, first strike, defend, build, expand, research,
	// destroy, super weapon.
	public GameObject[] mainButtons;
	// Cruise, IRBM, ICBM: BuildRequest1..3 and DestroyRequest1..3.
	public GameObject[] buildButtons;
	public GameObject[] destroyButtons;
	// Cruise, IRBM, ICBM: shown on the build buttons when the weapon is upgraded.
	public GameObject[] upgradeMarks;

	private const int BUILD = 3;
	private const int DESTROY = 6;

	void Awake() {
		DisableMenu();
	}

	/// <summary>
	/// The weapon flags only matter for the build submenu, which Buildmenu opens with its own.
	/// </summary>
	public void StartMenu(bool canAttack, bool canLaunchFirstStrike, bool canDefend, bool canBuild, bool canExpand, bool canResearch, bool canDestroy, bool canUseSuperWeapon,
		bool irbmUnlock, bool icbmUnlock, bool cruiseUpgrade, bool irbmUpgrade, bool icbmUpgrade) {
		SetGroup(mainButtons, canAttack, canLaunchFirstStrike, canDefend, canBuild, canExpand, canResearch, canDestroy, canUseSuperWeapon);
		SetGroup(buildButtons);
		SetGroup(destroyButtons);
		SetGroup(upgradeMarks);
	}

	public void RefreshMenu(bool canAttack, bool canLaunchFirstStrike, bool canDefend, bool canBuild, bool canExpand, bool canResearch, bool canDestroy, bool canUseSuperWeapon,
		bool irbmUnlock, bool icbmUnlock, bool cruiseUpgrade, bool irbmUpgrade, bool icbmUpgrade) {
		StartMenu(canAttack, canLaunchFirstStrike, canDefend, canBuild, canExpand, canResearch, canDestroy, canUseSuperWeapon, irbmUnlock, icbmUnlock, cruiseUpgrade, irbmUpgrade, icbmUpgrade);
	}

	public void BackToStartMenu(bool canAttack, bool canLaunchFirstStrike, bool canDefend, bool canBuild, bool canExpand, bool canResearch, bool canDestroy, bool canUseSuperWeapon,
		bool irbmUnlock, bool icbmUnlock, bool cruiseUpgrade, bool irbmUpgrade, bool icbmUpgrade) {
		StartMenu(canAttack, canLaunchFirstStrike, canDefend, canBuild, canExpand, canResearch, canDestroy, canUseSuperWeapon, irbmUnlock, icbmUnlock, cruiseUpgrade, irbmUpgrade, icbmUpgrade);
	}

	/// <summary>
	/// Aiming an attack, a first strike or a super weapon: the buttons go away while the target is
	/// picked on the globe.
	/// </summary>
	public void AttackMenu() {
		DisableMenu();
	}

	public void ExpandMenu() {
		DisableMenu();
	}

	/// <summary>
	/// The build button stays so a second press goes back to the start menu.
	/// </summary>
	public void Buildmenu(bool canBuildCruise, bool irbmUnlock, bool icbmUnlock, bool cruiseUpgrade, bool irbmUpgrade, bool icbmUpgrade) {
		ShowOnlyMain(BUILD);
		SetGroup(buildButtons, canBuildCruise, irbmUnlock, icbmUnlock);
		SetGroup(upgradeMarks, canBuildCruise && cruiseUpgrade, irbmUnlock && irbmUpgrade, icbmUnlock && icbmUpgrade);
		SetGroup(destroyButtons);
	}

	/// <summary>
	/// Offers to disarm only the types the nation holds; the destroy button stays to go back.
	/// </summary>
	public void Destroymenu(bool hasCruise, bool hasIRBM, bool hasICBM) {
		ShowOnlyMain(DESTROY);
		SetGroup(destroyButtons, hasCruise, hasIRBM, hasICBM);
		SetGroup(buildButtons);
		SetGroup(upgradeMarks);
	}

	public void DisableMenu() {
		SetGroup(mainButtons);
		SetGroup(buildButtons);
		SetGroup(destroyButtons);
		SetGroup(upgradeMarks);
	}

	private void ShowOnlyMain(int index) {
		if (mainButtons == null) {
			return;
		}
		bool[] flags = new bool[mainButtons.Length];
		if (index < flags.Length) {
			flags[index] = true;
		}
		SetGroup(mainButtons, flags);
	}

	/// <summary>
	/// Button i is shown when flag i is true; buttons without a flag are hidden.
	/// </summary>
	private static void SetGroup(GameObject[] buttons, params bool[] flags) {
		if (buttons == null) {
			return;
		}
		for (int i = 0; i < buttons.Length; i++) {
			if (buttons[i]) {
				buttons[i].SetActive(i < flags.Length && flags[i]);
			}
		}
	}
}
