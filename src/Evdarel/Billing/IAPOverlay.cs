/*
 * Runs an overlay that offers a rewarded ad as a one-time unlock. Show stores an optional
 * callback, turns the overlay on and logs it. A Watch Ad tap asks AdsHelper for a rewarded ad. The
 * AdFinishedEvent result then decides the outcome: a finished ad runs the callback once and hides
 * the overlay, and any other result takes the same path as Back. Click handlers are added in
 * OnEnable and removed in OnDisable, Hide, and after a Watch Ad tap.
 */
using UnityEngine;

using CydaNix;
using Evdarel.Monetization;

namespace Evdarel.Billing {
	public class IAPOverlay : MonoBehaviour {
		public delegate void IAPOneTimeUnlockDelegate();
		
		public tk2dUIItem btnBack, btnWatchAd;
		public tk2dTextMesh btnWatchAdTM, btnWatchAdTMSubline;
		public GameObject vectors;
		
		private IAPBillingManager bm;
		// IAPs now handled by AdsHelper
		private AdsHelper adsHelper; 
		
		// data
		private IAPOneTimeUnlockDelegate iapOneTimeUnlockCallback = null;
		//--------
		
		
		private void OnEnable() {
			if(btnBack) {
				btnBack.OnClickUIItem += HandleOnClickUIItem;
			}
			
			if(btnWatchAd) {
				btnWatchAd.OnClickUIItem += HandleOnClickUIItem;
			}
			
			// The vectors stay hidden until Show turns them on.
			vectors.SetActiveRecursively(false);
		}
		
		
		private void OnDisable() {
			if(btnBack) {
				btnBack.OnClickUIItem -= HandleOnClickUIItem;
			}
			
			if(btnWatchAd) {
				btnWatchAd.OnClickUIItem -= HandleOnClickUIItem;
			}
			
			vectors.SetActiveRecursively(false);
		}
		
		
		private void Start() {
			adsHelper = AdsHelper.Instance;
			// The ad result is subscribed only when ads are enabled; otherwise the overlay can
			// only close through Back.
			if (adsHelper.AdsEnabled)
				adsHelper.AdFinishedEvent += HandleAdFinishedEvent;
		}
		
		
		private void HandleIAPUnlockStateUpdateEvent(object sender, IAPUnlockStateUpdateEventArgs e) {
			if(e.State == IAPUnlockStateUpdateEventArgs.AppUnlockState.UNLOCKED) {
				HideAndCallback();
			}
		}
		
		private void HandleAdFinishedEvent(object sender, AdsHelper.AdFinishedEventArgs e) {			
			Debug.Log("HandleAdFinishedEvent : " + e.Result);
			// Skipped, failed and unknown results go through the Back handler, so they also log
			// IAP_Cancel before their own ad result hit.
			switch(e.Result) {
				case UnityEngine.Advertisements.ShowResult.Finished: {
					HideAndCallback();
					// The callback runs before the hit is logged, and HideAndCallback clears it so
					// it cannot run twice.
					AnalyticsCommon.GUAScreenHit(CydaNix.AnalyticsCommon.GUA_PSEUDOSCREEN_AD_CB_FINISHED);
					break;
				}
				case UnityEngine.Advertisements.ShowResult.Failed: {
					HandleOnClickUIItem(btnBack);
					AnalyticsCommon.GUAScreenHit(CydaNix.AnalyticsCommon.GUA_PSEUDOSCREEN_AD_CB_FAILED);
					break;
				}
				case UnityEngine.Advertisements.ShowResult.Skipped: {
					HandleOnClickUIItem(btnBack);
					AnalyticsCommon.GUAScreenHit(CydaNix.AnalyticsCommon.GUA_PSEUDOSCREEN_AD_CB_SKIPPED);
					break;
				}
				default : {
					HandleOnClickUIItem(btnBack);
					AnalyticsCommon.GUAScreenHit(CydaNix.AnalyticsCommon.GUA_PSEUDOSCREEN_AD_CB_FAILED);
					break;
				}
			}
		}


		private void HandleOnClickUIItem(tk2dUIItem obj) {
			if(obj == btnBack) {
				Hide();
				
				AnalyticsCommon.GUAScreenHit(AnalyticsCommon.GUA_PSEUDOSCREEN_IAP_CANCEL);
			} else if(obj == btnWatchAd) {
				AdsHelper.Instance.ShowRewardedAd(btnWatchAdTM);
				// Dropping the handler ignores further taps while the ad is running, so only one
				// ad is requested.
				btnWatchAd.OnClickUIItem -= HandleOnClickUIItem;
			}
		}


		public void Show(IAPOneTimeUnlockDelegate iapOneTimeUnlockCallback = null) {
			// Each Show replaces any earlier callback; null means a finished ad just closes the
			// overlay.
			this.iapOneTimeUnlockCallback = iapOneTimeUnlockCallback;
			
			gameObject.SetActive(true);
			
			vectors.SetActiveRecursively(true);
			
			if(btnWatchAd) {
				// Resets the localized Watch Ad label each time the overlay opens.
				btnWatchAdTM.text = Localization.LocalizationManager.getLocalizedString("IAP_ADS_WatchAd", string.Empty);
				btnWatchAdTM.Commit();
			}
			
			AnalyticsCommon.GUAScreenHit(AnalyticsCommon.GUA_PSEUDOSCREEN_IAP_SHOW);
		}


		private void Hide() {
			vectors.SetActiveRecursively(false);
			
			// Cleared so a late ad result after a Back tap cannot unlock anything.
			iapOneTimeUnlockCallback = null;
			
			btnWatchAdTM.text = Localization.LocalizationManager.getLocalizedString("IAP_ADS_WatchAd", string.Empty);
			btnWatchAdTM.Commit();

			if(btnWatchAd) {
				// Removed here too (a Watch tap already removed it, Back did not), so that OnEnable
				// leaves exactly one subscription on the next Show.
				btnWatchAd.OnClickUIItem -= HandleOnClickUIItem;
			}
			// Deactivating also triggers OnDisable, which removes the Back handler.
			gameObject.SetActive(false);
		}


		private void HideAndCallback() {
			// The null check covers Show calls made without a callback.
			if(iapOneTimeUnlockCallback != null) {
				iapOneTimeUnlockCallback();
				iapOneTimeUnlockCallback = null;
			}
			
			Hide();
		}
	}
}
