/*
 * Game model contract for dependency injection: three events for state and global command-mode
 * changes, action delay getters, game state, the alliance list and player alliance, a true-ending
 * check, weapon display unlocking, stopping the game, the menu switcher relay, and a TotalDamage
 * value beside AddTotalDamage.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using FirstStrike.Alerts;

namespace Models {
	/// <summary>
	/// Interface for GameModel. Allows to enable dependency injection.
	/// </summary>
	public interface IGameModel
    {
	    event EventHandler GameStateChangedEvent;
	    event EventHandler GlobalStandardCommandModeEvent;
		event EventHandler GlobalTowardsTrueEndingCommandModeEvent;

	    float GetActionDelay();

	    float GetInitalActionDelay();

	    GameModel.State GetGameState();

	    List<AllianceModel> GetAlliancesList();

	    AllianceModel GetPlayerAlliance();

        #region New styled method
        bool StandByAtBeginning { get;}

        bool TowardsTrueEnding { get; }
        
        void CheckForTrueEnding();

        void GlobalUnlockWeaponDisplay();

        void StopGame();

        IMenuSwitcherRelay GetMenuSwitcherRelay();

			void AddTotalDamage();

			float TotalDamage { get; }
        #endregion

    }

}
