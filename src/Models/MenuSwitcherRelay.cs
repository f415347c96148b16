/*
 * Forwards menu requests from any number of registered senders to one menu switcher. Each sender
 * event is routed by its Type to the matching switcher call, and the Alert or SurrenderAlert
 * payload is passed along where the type needs it. MenuSwitcherRelayArgs carries the type and the
 * payload.
 */
using UnityEngine;
using System;
using FirstStrike.Alerts;

namespace Models {
	public class MenuSwitcherRelay : IMenuSwitcherRelay {
		IMenuSwitcher menuSwitcher;
		public MenuSwitcherRelay(IMenuSwitcher menuSwitcher) {
			this.menuSwitcher = menuSwitcher;
		}
		#region IMenuSwitcherRelay implementation
		public void RegisterSender (IMenuSwitcherRelaySender sender)
		{
			// Registering the same sender twice forwards each of its events twice.
			sender.MenuSwitcherRelayEvent += HandleMenuSwitcherRelayEvent;
		}
		public void UnregisterSender (IMenuSwitcherRelaySender sender)
		{
			sender.MenuSwitcherRelayEvent -= HandleMenuSwitcherRelayEvent;
		}	
		#endregion
		void HandleMenuSwitcherRelayEvent (object sender, MenuSwitcherRelayArgs e)
		{
			// NONE, or any value without a case, does nothing.
			switch(e.Type) {
				case MenuSwitcherRelayArgs.RelayTypes.ShowTrueEnding: 
					menuSwitcher.ShowTrueEndingAnimation(); 
					break;
				case MenuSwitcherRelayArgs.RelayTypes.ShowGameOverLost:
					Debug.Log("realay: show GameOverLost");
					menuSwitcher.ShowGamoverLostAnimation();
					break;
				case MenuSwitcherRelayArgs.RelayTypes.ShowGameOverWon:
					menuSwitcher.ShowGamoverWonAnimation();
					break;
				case MenuSwitcherRelayArgs.RelayTypes.RequestAlert:
					// Only RequestAlert reads Alert, and only RequestSurrenderAlert reads
					// SurrenderAlert; other types leave the payloads unused.
					menuSwitcher.RequestAlert(e.Alert);
					break;
				case MenuSwitcherRelayArgs.RelayTypes.RequestSurrenderAlert:
					menuSwitcher.RequestSurrenderAlert(e.SurrenderAlert);
					break;
			}
		}
	}
	
	
	/// <summary>
	/// Event payload for the relay; set Type and, for alert requests, the matching alert property.
	/// </summary>
	public class MenuSwitcherRelayArgs: EventArgs {
		public enum RelayTypes {
			/// <summary>
			/// As the first member, NONE is what Type holds on a freshly constructed args object.
			/// </summary>
			NONE,
			ShowTrueEnding,
			ShowGameOverWon,
			ShowGameOverLost,
			RequestAlert,
			RequestSurrenderAlert
		}
		public MenuSwitcherRelayArgs() {
			
		}
		public RelayTypes Type {
			get;
			set;
		}	
		public MenuSwitcherAlert Alert {
			get;set;	
		}
		public SurrenderAlert SurrenderAlert {
			get;set;	
		}
		
	}
}
