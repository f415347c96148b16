/*
 * Decides how a match ends and reports it. GameModel calls CheckForGameOver after removing an
 * alliance, and CheckForTrueEnding when an AI alliance runs out of weapons on the way to the true
 * ending. Each outcome stops the game, records its mode, sends an analytics event and asks the
 * menu relay to show the matching screen. Win and loss statistics and unlock counters change only
 * for Won and Lost; the true ending sets and saves its own unlock flag instead. A game start
 * clears the mode and the true-ending guard.
 */
using CydaNix;
using FirstStrike.Player;
using FirstStrike.Alerts;
using System;
using UnityEngine;

namespace Models {
	public class GameOverModel : GameStatusListener, IMenuSwitcherRelaySender {
		
		public event EventHandler<MenuSwitcherRelayArgs>	MenuSwitcherRelayEvent;

		private enum GameOverMode {
			NONE, TrueEnding, Won, Lost
		}
		
		private GameOverMode currentMode;
		private IGameModel gameModel;
		private IMenuSwitcherRelay menuSwitcherRelay;
		private UnlockManager unlockManager;
		
		/// <summary>
		/// Blocks a second true ending within the same match.
		/// </summary>
		private bool inTrueEnding;
		
		public GameOverModel(IGameModel gameModel) {
			this.gameModel = gameModel;
			// The game model's relay must already exist; GameModel.SetView creates it before
			// constructing this object.
			this.gameModel.GetMenuSwitcherRelay().RegisterSender(this);
			
			SetupGameStatusListener(this.gameModel);
			currentMode = GameOverMode.NONE;
			unlockManager = UnlockManager.Instance;
			
			inTrueEnding = false;
		}
		
		/// <summary>
		/// The true ending needs every nation of every remaining alliance to have no rockets; once
		/// it is triggered, the guard makes later checks do nothing.
		/// </summary>
		public void CheckForTrueEnding() {
			if (!inTrueEnding) {
				bool rocketsFound = false;
				foreach (AllianceModel am in gameModel.GetAlliancesList()) {
					foreach (NationModel nm in am.Nations) {
						if (nm.TotalRockets > 0) {
							rocketsFound = true;
							break;
						}
					}
				}
				
				if (!rocketsFound) {
					gameModel.StopGame();					
					inTrueEnding =  true;
					TrueEnding();
				}
			}
		}
		
		/// <summary>
		/// Removing the human alliance means a loss; otherwise the game is won once a single
		/// alliance is left. With three alliances, the first AI removal leaves two and does
		/// nothing, and the second leaves one and triggers Won.
		/// </summary>
		public void CheckForGameOver(AllianceModel lastRemovedAlliance) {
			if (lastRemovedAlliance.IsHuman) {
				gameModel.StopGame();		
				Lost();
			} else if (gameModel.GetAlliancesList().Count == 1) {
				gameModel.StopGame();		
				Won();
			}
		}
		
		/// <summary>
		/// Clears the outcome so a new match can end again.
		/// </summary>
		protected override void HandleGameStateStarted() {
			currentMode = GameOverMode.NONE;
			inTrueEnding = false;
		}
		
		private void Won () {
			currentMode = GameOverMode.Won;
			GameOverCleanups();
			AnalyticsCommon.GUAEventHit(AnalyticsCommon.GUA_EV_GAME_OVER_WON);
			
			if (MenuSwitcherRelayEvent != null) {
				MenuSwitcherRelayArgs args = new MenuSwitcherRelayArgs();
				args.Type = MenuSwitcherRelayArgs.RelayTypes.ShowGameOverWon;
				MenuSwitcherRelayEvent(this, args);
			}
		}
		
		private void Lost () {
			currentMode = GameOverMode.Lost;
			GameOverCleanups();
			
			AnalyticsCommon.GUAEventHit(AnalyticsCommon.GUA_EV_GAME_OVER_LOST);
			
			if (MenuSwitcherRelayEvent != null) {
				MenuSwitcherRelayArgs args = new MenuSwitcherRelayArgs();
				args.Type = MenuSwitcherRelayArgs.RelayTypes.ShowGameOverLost;
				MenuSwitcherRelayEvent(this, args);
			}
		}
		
		private void TrueEnding () {
			currentMode = GameOverMode.TrueEnding;
			GameOverCleanups();
			// Set and saved here directly, because GameOverCleanups skips TrueEnding.
			unlockManager.foundTrueEnding = true;
			unlockManager.SaveState();
			
			AnalyticsCommon.GUAEventHit(AnalyticsCommon.GUA_EV_GAME_OVER_TRUE_ENDING);
			
			if (MenuSwitcherRelayEvent != null) {
				MenuSwitcherRelayArgs args = new MenuSwitcherRelayArgs();
				args.Type = MenuSwitcherRelayArgs.RelayTypes.ShowTrueEnding;
				MenuSwitcherRelayEvent(this, args);
			}
		}
		
		private void GameOverCleanups () {
			// Relies on the enum order NONE, TrueEnding, Won, Lost: only Won and Lost pass, so the
			// true ending leaves statistics and unlock counters untouched.
			if (currentMode > GameOverMode.TrueEnding) {
				UpdatePlayerPrefsCommon();
				UpdateUnlockManager();
			}
		}
		
		/// <summary>
		/// Every won or lost match raises gamesPlayed, plus gamesWon or gamesLost; a missing key
		/// counts from 0.
		/// </summary>
		private void UpdatePlayerPrefsCommon() {
			var gamesPlayed = PlayerPrefsCommon.GetInt("gamesPlayed", 0);
			PlayerPrefsCommon.SetInt("gamesPlayed", ++gamesPlayed);
			
			switch(currentMode) {
				case (GameOverMode.Won):
					var gamesWon = PlayerPrefsCommon.GetInt("gamesWon", 0);
					PlayerPrefsCommon.SetInt("gamesWon", ++gamesWon);
					break;
				case (GameOverMode.Lost):
					var gamesLost = PlayerPrefsCommon.GetInt("gamesLost", 0);
					PlayerPrefsCommon.SetInt("gamesLost", ++gamesLost);
					break;
			}
		}
		
		/// <summary>
		/// Counts a play for the player's chosen alliance. A win also counts a victory and, in
		/// hardcore mode, sets that alliance's hardcore flag. Kazakhstan only ever sets its
		/// hardcore flag, and an alliance name not listed changes no counter. The state is saved
		/// once, after all counters are updated.
		/// </summary>
		private void UpdateUnlockManager () {
			if (unlockManager != null) {
				switch (PlayerSelection.Instance.AllianceName) {
				case UsedAlliances.AllianceName.USA:			unlockManager.playedUSA++;			break;
				case UsedAlliances.AllianceName.WesternEurope:	unlockManager.playedWE++;			break;
				case UsedAlliances.AllianceName.NorthKorea:		unlockManager.playedNK++;			break;
				case UsedAlliances.AllianceName.Russia:			unlockManager.playedRussia++;		break;
				case UsedAlliances.AllianceName.IndiaPakistan:	unlockManager.playedIP++;			break;
				case UsedAlliances.AllianceName.Israel:			unlockManager.playedIsrael++;		break;
				case UsedAlliances.AllianceName.Brasil:			unlockManager.playedBrazil++;		break;
				case UsedAlliances.AllianceName.SouthAfrica:	unlockManager.playedSA++;			break;
				case UsedAlliances.AllianceName.Australia:		unlockManager.playedAustralia++;	break;
				case UsedAlliances.AllianceName.China:			unlockManager.playedChina++;		break;
				case UsedAlliances.AllianceName.Iran:			unlockManager.playedIran++;			break;
				}
				
				if (currentMode == GameOverMode.Won) {
					switch (PlayerSelection.Instance.AllianceName) {
					case UsedAlliances.AllianceName.USA:
						unlockManager.wonUSA++;
						if (PlayerSelection.Instance.HardcoreMode) {
							unlockManager.wonHCModeUSA = true;
						}
						break;
					case UsedAlliances.AllianceName.WesternEurope:	
						unlockManager.wonWE++;			
						if (PlayerSelection.Instance.HardcoreMode) {
							unlockManager.wonHCModeWE = true;
						}
						break;
					case UsedAlliances.AllianceName.NorthKorea:
						unlockManager.wonNK++;
						if (PlayerSelection.Instance.HardcoreMode) {
							unlockManager.wonHCModeNK = true;
						}
						break;
					case UsedAlliances.AllianceName.Russia:			
						unlockManager.wonRussia++;	
						if (PlayerSelection.Instance.HardcoreMode) {
							unlockManager.wonHCModeRussia = true;
						}
						break;
					case UsedAlliances.AllianceName.IndiaPakistan:	
						unlockManager.wonIP++;		
						if (PlayerSelection.Instance.HardcoreMode) {
							unlockManager.wonHCModeIP = true;
						}
						break;
					case UsedAlliances.AllianceName.Israel:			
						unlockManager.wonIsrael++;			
						if (PlayerSelection.Instance.HardcoreMode) {
							unlockManager.wonHCModeIsrael = true;
						}
						break;
					case UsedAlliances.AllianceName.Brasil:			
						unlockManager.wonBrazil++;	
						if (PlayerSelection.Instance.HardcoreMode) {
							unlockManager.wonHCModeBrazil = true;
						}
						break;
					case UsedAlliances.AllianceName.SouthAfrica:	
						unlockManager.wonSA++;	
						if (PlayerSelection.Instance.HardcoreMode) {
							unlockManager.wonHCModeSA = true;
						}
						break;
					case UsedAlliances.AllianceName.Australia:		
						unlockManager.wonAustralia++;	
						if (PlayerSelection.Instance.HardcoreMode) {
							unlockManager.wonHCModeAustralia = true;
						}
						break;
					case UsedAlliances.AllianceName.China:			
						unlockManager.wonChina++;		
						if (PlayerSelection.Instance.HardcoreMode) {
							unlockManager.wonHCModeChina = true;
						}
						break;
					case UsedAlliances.AllianceName.Iran:			
						unlockManager.wonIran++;			
						if (PlayerSelection.Instance.HardcoreMode) {
							unlockManager.wonHCModeIran = true;
						}
						break;
					case UsedAlliances.AllianceName.Kazakhstan:
						if (PlayerSelection.Instance.HardcoreMode) {
							unlockManager.wonHCModeKazakhstan = true;
						}
						break;
					}
				}
				unlockManager.SaveState();
			}
		}
		
	}
}
