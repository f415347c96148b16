/*
 * Drives one alliance's super weapon through research, build and use. It reads the tech tree's
 * state for the assigned weapon type, while a view runs timers and updates the HUD button. SetView
 * must come before Init or Reset, because Reset calls the view, and Reset sets the tech tree to
 * null until Init attaches it. Research and build start the view's delay, which calls
 * OnProgressDone when it ends, and OnProgressDone advances the tech tree according to the current
 * state. HUD calls pass through the view, which acts only when isHuman has been set.
 */
using UnityEngine;

public class SuperWeaponManagerModel : Models.ISubject {
	private ISuperWeaponManagerView view;
	private SuperWeaponTypes _assignedType;
	private AI.TechTree techTree;
	private bool isHuman;

	public void SetView(IObserver view) {
		// The cast throws if the observer is not an ISuperWeaponManagerView; null passes and
		// clears the view.
		this.view = (ISuperWeaponManagerView)view;
	}

	public void Init(AI.TechTree techTree) {
		Reset();
		this.techTree			= techTree;
	}

	public void Reset() {
		// Running delay timers are stopped first, so a pending OnProgressDone doesn't act on the
		// cleared state.
		view.StartCoroutineKiller();
		_assignedType			= SuperWeaponTypes.NONE;
		view.LockHudButton();
		view.DisableHudButton();
		techTree				= null;

		// Init calls Reset, which clears this flag, so SetAsHuman must come after Init for the HUD
		// to update.
		isHuman					= false;
	}
	
	public void BuildSuperWeapon() {
		OnSuperWeaponControllerClicked();
	}

	public void ResearchSuperWeapon( SuperWeaponTypes weaponType ) {
		// Only one weapon can be assigned between resets; a second call throws.
		if( _assignedType == SuperWeaponTypes.NONE ) {
			_assignedType		= weaponType;
			// The delay reads GetProgressTime as it starts, while the state is still CanResearch,
			// so it uses the research time for this type.
			view.StartProgressDelay();

			if (techTree.GetAlliance().IsHuman) {
				view.UnlockHudButton();
				view.ShowHudProgressbar(GetProgressTime());
				view.SetHudButtonStatusLabel(Localization.LocalizationManager.getLocalizedString("14_researching","---"));
				// This keeps the controller's CanResearch events from overwriting the researching
				// label.
				view.PreventControllerFromOverride();
				FirstStrike.Player.PlayerSelection.Instance.ResearchedSuperWeapon = weaponType;	// here the offical Allocating of the superweapon is done
			}
		}
		else {
			throw (new System.Exception("Trying to reassing a SuperWeapon"));
		}
	}
	
	public void OnSuperWeaponControllerClicked() {
		// In any state other than CanBuild or CanUse, a click does nothing.
		if( techTree.GetSuperWeaponState(_assignedType) == AI.TechTreeSuperWeapon.WeaponStates.CanBuild ) {
			view.StartProgressDelay();
			if ( techTree.GetAlliance().IsHuman ) {
				view.ShowHudProgressbar(GetProgressTime());
				view.SetHudButtonStatusLabel(Localization.LocalizationManager.getLocalizedString("14_building","---"));
			}
		}
		else if( techTree.GetSuperWeaponState(_assignedType) == AI.TechTreeSuperWeapon.WeaponStates.CanUse ) {
			if ( techTree.GetAlliance().IsHuman ) {
				GameObject.Find("Player1Control").GetComponent<PlayerView>().SelectSuperWeapon();	// activates special weapon markers
				view.DisableHudButton(); // no unuseing!
			}
		}
	}

	// within the game the superweapons thats take control over the messed up camera, will report when they are done ( timeout or homecoming done )
	public void ConfirmSuperWeaponUse() {
		// Weapons that have to confirm the end of Use, are Banjupiter, Bosporus, Saharamk4, Biogas, Bruhnenult etc.
		// Weapons, that confirm after reaching the destination, are Stealthbomber, Infiltrators, Satellite
		// the latter ones have a longer flight time then the others

		if ( _assignedType != SuperWeaponTypes.STEALTHBOMBER && 
			 _assignedType != SuperWeaponTypes.INFILTRATORS &&
			 _assignedType != SuperWeaponTypes.SATELLITE ) {
			// The three reusable weapons end their use through ConfirmReuseableHomecoming or
			// ConfirmReuseableDestroyed instead.
			OnProgressDone();
		}
	}

	public void AbortSuperWeaponUse() {
		// Aborting only re-enables the button and leaves the tech tree state unchanged, so the
		// weapon can be used again.
		if ( techTree.GetAlliance().IsHuman ) {
			view.EnableHudButton();
		}
	}

	public void ConfirmReuseableHomecoming() {
		if ( _assignedType == SuperWeaponTypes.STEALTHBOMBER || 
		     _assignedType == SuperWeaponTypes.INFILTRATORS ||
		     _assignedType == SuperWeaponTypes.SATELLITE ) {
			// A homecoming raises the state-change event for the current state without advancing
			// it, so the weapon stays usable and its button is refreshed.
			techTree.TriggerSuperWeaponStateChange(techTree.SuperWeapons[_assignedType]);
			if ( techTree.GetAlliance().IsHuman ) {
				view.EnableHudButton();
			}
		}
	}

	public void ConfirmReuseableDestroyed() {
		if ( _assignedType == SuperWeaponTypes.STEALTHBOMBER || 
		     _assignedType == SuperWeaponTypes.INFILTRATORS ||
		     _assignedType == SuperWeaponTypes.SATELLITE ) {
			// Losing a reusable weapon finishes its use in the same way as a one-shot weapon.
			OnProgressDone();
		}
	}

	public void OnProgressDone() {

		// The current state picks the next step: CanResearch marks the weapon researched, CanBuild
		// marks it built, CanUse marks it used, and Idle throws.
		switch(techTree.GetSuperWeaponState(_assignedType)) {
			case AI.TechTreeSuperWeapon.WeaponStates.Idle:
				throw(new System.Exception("SuperWeaponManager::OnProgressDone with State Idle. Should never happen"));
			case AI.TechTreeSuperWeapon.WeaponStates.CanResearch:
				techTree.OnResearchedSuperWeapon(_assignedType);
			break;
			case AI.TechTreeSuperWeapon.WeaponStates.CanBuild:
				techTree.OnBuiltSuperWeapon(_assignedType);				
			break;
			case AI.TechTreeSuperWeapon.WeaponStates.CanUse:
				techTree.OnUsedSuperWeapon(_assignedType);
			break;
			default:
			break;
		}
		if ( techTree.GetAlliance().IsHuman ) {
			view.EnableHudButton();
		}
	}

	public float GetProgressTime() {
		// For example, during research this returns the research time for the assigned type;
		// states other than CanResearch and CanBuild log a warning and give 30.
		if( techTree.GetSuperWeaponState(_assignedType) == AI.TechTreeSuperWeapon.WeaponStates.CanResearch ) {
			return AI.AISettings.TIME_TO_RESEARCH_SUPERWEAPON[_assignedType];
		}
		else if( techTree.GetSuperWeaponState(_assignedType) == AI.TechTreeSuperWeapon.WeaponStates.CanBuild ) {
			return AI.AISettings.TIME_TO_BUILD_SUPERWEAPON[_assignedType];
		}
		else {
			Debug.LogWarning("Warning! SuperWeaponManager::GetProgressTime falling back to default [30 sec]");
			return 30;
		}
	}
	public SuperWeaponTypes AssignedType {
		get {
			return _assignedType;
		}
	}
	public void SetAsHuman() {
		isHuman = true;
	}
	public bool IsHuman {
		get {
			return isHuman;
		}
	}
}
