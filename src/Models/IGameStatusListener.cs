/*
 * Listener with one handler per game state: init, started, paused, resumed, stopped, reset.
 */
using UnityEngine;

namespace Models {
	
	public interface IGameStatusListener {

		void HandleGameStateInit();

		void HandleGameStateStarted();

		void HandleGameStatePaused();

		void HandleGameStateResumed();

		void HandleGameStateStopped();

		void HandleGameStateReset();
	}

}
