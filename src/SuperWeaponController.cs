/*
 * HUD button for the player alliance's super weapon, whose look follows the tech tree's
 * SuperWeaponUpdateEvent rather than UpdateButtonState. Each event sets the sprite, enabled and
 * locked state and status text from the weapon state. A click, possibly after an ad overlay, is
 * passed to the alliance's SuperWeaponManager. Once StopOverride is set, CanResearch events no
 * longer replace the research display, until Reset clears it.
 */
using UnityEngine;

using Evdarel.Monetization;
using Evdarel.Billing;

using AI;

public class SuperWeaponController : HUDButton {
	private bool _stopOverride = false;


	public override void InitAndStart() {
		base.InitAndStart();
		// The button shows the Idle look before subscribing, so it is locked until the first
		// event.
		UpdateSuperButtonState(SuperWeaponTypes.NONE, TechTreeSuperWeapon.WeaponStates.Idle);
		Shell.Instance.Game.GetPlayerAlliance().GetTechTree().SuperWeaponUpdateEvent += OnSuperWeaponUpdate;
	}

	public void OnDestroy() {
		try {
			// Any failure while unsubscribing, such as a game or alliance that is already gone, is
			// ignored.
			Shell.Instance.Game.GetPlayerAlliance().GetTechTree().SuperWeaponUpdateEvent -= OnSuperWeaponUpdate;
		}
		catch (System.Exception) {}
	}

	public override void Reset () {
		base.Reset();
		UpdateSuperButtonState(SuperWeaponTypes.NONE, TechTreeSuperWeapon.WeaponStates.Idle);
		// Reset first shows the Idle look and only then clears the override flag.
		_stopOverride = false;
	}
	
	protected override void OnClick() {
		if (AdsHelper.Instance.CanShowAd) {
			var iapUser = FindObjectOfType<Evdarel.Billing.IAPUser>();
			iapUser.ShowOverlay(OnClickExec);
		}
		else {
			OnClickExec();
		}
	}

	private void OnClickExec() {
		Shell.Instance.Game.GetPlayerAlliance().SuperWeaponManager.OnSuperWeaponControllerClicked();
	}

	private void OnSuperWeaponUpdate(object sender, SuperWeaponUpdateArgs e) {
		UpdateSuperButtonState(e.WeaponType, e.WeaponState);
	}
	
	public void SetButtonStatusLabel( string text ) {
		statusText.text		= text;
		statusText.CheckOverset();
		statusText.Commit();
	}
	
	/// <summary>
	/// Left empty, so base Reset and the end of a progress-bar countdown don't change the look; the
	/// button stays disabled after a countdown until an event or the manager view enables it.
	/// </summary>
	protected override void UpdateButtonState() { }
	
	private void UpdateSuperButtonState( SuperWeaponTypes weaponType, TechTreeSuperWeapon.WeaponStates weaponState ) {
		switch ( weaponState ) {
			case TechTreeSuperWeapon.WeaponStates.Idle:
				button.spriteId		= button.GetSpriteIdByName("Superweapon_Idle");
				DisableButton();
				LockButton();
				SetButtonStatusLabel(Localization.LocalizationManager.getLocalizedString("14_locked","---"));
			break;
			case TechTreeSuperWeapon.WeaponStates.CanResearch:
				// While research is running, this keeps the researching label and disabled button
				// instead of showing the unresearched text.
				if (!_stopOverride) {
					button.spriteId		= button.GetSpriteIdByName("Superweapon_Idle");
					DisableButton();
					LockButton();
					SetButtonStatusLabel(Localization.LocalizationManager.getLocalizedString("14_SW_unresearched","---"));
				}
			break;
			case TechTreeSuperWeapon.WeaponStates.CanBuild:
				// The sprite name combines the enum names, so a SATELLITE weapon in CanBuild uses
				// the sprite "SATELLITE_CanBuild".
				button.spriteId		= button.GetSpriteIdByName(weaponType.ToString() + "_" + weaponState.ToString());
				EnableButton();
				UnlockButton();
				SetButtonStatusLabel(Localization.LocalizationManager.getLocalizedString("14_SW_ReadyBuild","---"));
			break;
			case TechTreeSuperWeapon.WeaponStates.CanUse:
				button.spriteId		= button.GetSpriteIdByName(weaponType.ToString() + "_" + weaponState.ToString());
				EnableButton();
				UnlockButton();
				SetButtonStatusLabel(Localization.LocalizationManager.getLocalizedString("14_ready","---"));
			break;
			default:
				button.spriteId		= button.GetSpriteIdByName("Superweapon_Idle");
				DisableButton();
				LockButton();
				SetButtonStatusLabel(Localization.LocalizationManager.getLocalizedString("14_locked","---"));
			break;
		}
	}
	/// <summary>
	/// Write-only; the manager view sets it when research starts.
	/// </summary>
	public bool StopOverride {
		set {
			_stopOverride = value;
		}
	}
}
