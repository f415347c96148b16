/*
 * HUD button that raises the static HighlightEvent and then runs a cooldown. It becomes available
 * when the player's RECON branch is at level 2 or higher at start, or when the tech tree reports
 * HUDHighlightAvailable, and Reset makes it unavailable again. A click may first show an overlay
 * from IAPUser when AdsHelper allows an ad, and the overlay then runs the real action as its
 * callback.
 */
using UnityEngine;

using Evdarel.Monetization;
using Evdarel.Billing;

using AI;

public class HighlightController : HUDButton {
	public static event System.EventHandler HighlightEvent;

	private bool IsAvailable;

	private Controllers.HumanPlayerController playerController;


	public override void Awake () {
		base.Awake();
		// The player controller is found by the object name Player1Control; if that object is
		// missing, Find returns null and Awake throws.
		playerController = GameObject.Find("Player1Control").GetComponent<Controllers.HumanPlayerController>();
	}

	public void OnDestroy() {
		try {
			// Any failure here, such as a missing player, model or tech tree, is ignored so that
			// destroying the button never throws.
			playerController.GetHumanPlayer().Alliance.GetTechTree().TechTreeUpdateEvent -= HandleTechTreeUpdateEvent;
		}
		catch (System.Exception) {}
	}

	public override void InitAndStart () {
		base.InitAndStart();
		playerController.GetHumanPlayer().Alliance.GetTechTree().TechTreeUpdateEvent += HandleTechTreeUpdateEvent;
		// For example, RECON level 1 leaves the button locked, while level 2 or 3 makes it ready
		// at once.
		IsAvailable = playerController.GetHumanPlayer().Alliance.GetTechTree().GetLevel(TechTree.Branches.RECON) >= 2;
		UpdateButtonState();
	}

	public override void Reset () {
		// IsAvailable is cleared before base.Reset, because base.Reset calls UpdateButtonState and
		// should show the locked look.
		IsAvailable = false;
		base.Reset();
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
		base.OnClick();
		// show the highlights
		if (HighlightEvent != null) {
			HighlightEvent(this, new System.EventArgs());
		}
		
		// display the cooldown time, which is 60 secs
		statusText.text		= Localization.LocalizationManager.getLocalizedString("14_cooldown","---");
		statusText.CheckOverset();
		statusText.Commit();
		// IsAvailable stays true during the cooldown, so when ShowProgressBar's timer ends,
		// UpdateButtonState enables the button and shows the ready text again.
		ShowProgressBar(AISettings.HUD_HIGHLIGHTING_COOLDOWN);
	}

	private void HandleTechTreeUpdateEvent(object sender, TechTreeUpdateArgs e) {
		// once the highlight is available, it never gets taken away
		if (e.Type == TechTreeUpdateArgs.UpdateTypes.HUDHighlightAvailable) {
			IsAvailable = true;
		}
		// Every tech-tree update refreshes the button; update types other than
		// HUDHighlightAvailable leave IsAvailable as it was.
		UpdateButtonState();
	}

	protected override void UpdateButtonState() {
		if ( IsAvailable ) {
			statusText.text		= Localization.LocalizationManager.getLocalizedString("14_ready","---");
			statusText.CheckOverset();
			statusText.Commit();
			UnlockButton();
			EnableButton();
		}
		else {
			LockButton();
			DisableButton();
			statusText.text		= Localization.LocalizationManager.getLocalizedString("14_locked","---");
			statusText.CheckOverset();
			statusText.Commit();
		}
	}
}
