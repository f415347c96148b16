/*
 * Runs the HUD button for the first-strike attack, which becomes available once the player's
 * alliance holds enough rockets. InitAndStart sets availability from the current rocket total and
 * subscribes to weapon-count changes. Each change recomputes availability and refreshes the
 * button's lock, enabled state and status text. A click first shows an ad overlay when an ad can
 * be shown, then selects the first strike for the player and disables the button.
 */
using Evdarel;
using Evdarel.Billing;
using Evdarel.Monetization;
using FirstStrike;
using FirstStrike.Player;
using Localization;
using System;
using AI;
using Models;


public class FirstStrikeController : HUDButton {
	private bool IsAvailable=false;
	private PlayerView player;

	public tk2dSprite[] minirockets;

	public override void Awake(){
		base.Awake ();
		this.player = UnityEngine.GameObject.Find ("Player1Control").GetComponent<PlayerView> ();
		// Expects nine child sprites, Minirockets/Rocket1 to Rocket9, and a minirockets array of
		// at least nine; each sprite starts hidden.
		for (int i = 0; i < 9; i++) {
			this.minirockets[i] = gameObject.transform.FindChild("Minirockets/Rocket"+(i+1)).gameObject.GetComponent<tk2dSprite>();
			this.minirockets[i].spriteId = this.minirockets[i].GetSpriteIdByName("2a_missile-holder");
			this.minirockets[i].GetComponent<UnityEngine.Renderer>().enabled = false;
		}
	}
	
	public void OnDestroy ()
	{
		try
		{
			player.GetPlayerAlliance().DME.NumOfWeaponsChangedEvent-=HandleNumOfWeaponsChangedEvent;
		}
		catch(Exception){}
	}
	
	public override void InitAndStart ()
	{
		base.InitAndStart ();
		IsAvailable=player.GetPlayerAlliance().DME.NumRocketsTotal >=AISettings.MIN_ROCKETS_NEEDED_FOR_FIRSTSTRIKE;
		UpdateButtonState();

		player.GetPlayerAlliance().DME.NumOfWeaponsChangedEvent+=HandleNumOfWeaponsChangedEvent;
	}	
	
	public override void Reset ()
	{
		IsAvailable=false;
		base.Reset ();
	}
	
	protected override void OnClick ()
	{

		if (AdsHelper.Instance.CanShowAd){
				IAPUser iapUser= UnityEngine.Object.FindObjectOfType<IAPUser>();
				// OnClickExec is passed as the continuation, so the strike runs after the overlay
				// instead of at once.
				iapUser.ShowOverlay(this.OnClickExec);	
		}else{
				this.OnClickExec();
		}
	}

	private void OnClickExec(){
		base.OnClick ();
		player.SelectFirstStrike();
		DisableButton();
	}

	private void HandleNumOfWeaponsChangedEvent (object sender, NumOfWeaponsChangedArgs e)
	{
		IsAvailable=e.NumWeapons >= AISettings.MIN_ROCKETS_NEEDED_FOR_FIRSTSTRIKE;
		UpdateButtonState();
	}
	
	protected override void UpdateButtonState ()
	{
		if (IsAvailable)
		{
			UnlockButton();
			EnableButton();
			statusText.text=LocalizationManager.getLocalizedString("14_ready","---");
			statusText.CheckOverset();
			statusText.Commit();
		}
		else
		{
			LockButton();
			DisableButton();
			statusText.text=LocalizationManager.getLocalizedString("14_FS_lowArsenal","---");
			statusText.CheckOverset();
			statusText.Commit();
		}
	}
}
