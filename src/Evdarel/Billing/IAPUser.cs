/*
 * Gives other components one reference for opening the IAP overlay and passes the optional unlock
 * callback straight to IAPOverlay.Show.
 */
using UnityEngine;

using Evdarel.Billing.StoreAdapters;

namespace Evdarel.Billing {
	public class IAPUser : MonoBehaviour {
		public IAPOverlay overlay;
		
		public void ShowOverlay(IAPOverlay.IAPOneTimeUnlockDelegate iapOneTimeUnlockCallback = null) {
			overlay.Show(iapOneTimeUnlockCallback);
		}
	}
}
