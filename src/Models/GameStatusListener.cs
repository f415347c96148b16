/*
 * Base class that subscribes to a game model's state-change event and routes each new state to an
 * empty, overridable hook. A subclass calls SetupGameStatusListener with the model and later
 * TearDownGameStatusListener. The dispatcher reads the current state from the stored model, not
 * from the event arguments.
 */
using Models;
using UnityEngine;

namespace Models {
    public class GameStatusListener {
		protected IGameModel gm;

		public GameStatusListener() {
			gm = null;	
		}


		//Set this up after gm is created
		protected void SetupGameStatusListener( IGameModel gameModel ) {
			this.gm = gameModel;

			// Each call adds another subscription, so pair every setup with one teardown or the
			// hooks fire more than once per change.
			this.gm.GameStateChangedEvent += HandleGameStateChangedEvent;		
		}
		protected void TearDownGameStatusListener() {
			// Needs a prior setup, because gm is dereferenced here and a null gm throws.
			this.gm.GameStateChangedEvent -= HandleGameStateChangedEvent;
			gm = null;
		}
		private void HandleGameStateChangedEvent(object sender, System.EventArgs e) {
			// Throws when the event comes from a model other than the stored one.
			if(gm != (IGameModel)sender) {
				throw new System.Exception("Game model mismatch");
			}
			// A state with no case here is ignored.
			switch(gm.GetGameState()) {
			case GameModel.State.Init:
				HandleGameStateInit();
				break;
			case GameModel.State.Started:
				HandleGameStateStarted();
				break;
			case GameModel.State.Paused:
				HandleGameStatePaused();
				break;
			case GameModel.State.Resumed:
				HandleGameStateResumed();
				break;
			case GameModel.State.Stopped:
				HandleGameStateStopped();
				break;
			case GameModel.State.Reset:
				HandleGameStateReset();
				break;
			}
		}
		protected virtual void HandleGameStateInit() {

		}
		protected virtual void HandleGameStateStarted() {
			
		}
		protected virtual void HandleGameStatePaused() {
			
		}
		protected virtual void HandleGameStateResumed() {
			
		}
		protected virtual void HandleGameStateStopped() {
			
		}
		protected virtual void HandleGameStateReset() {
			
		}

		

	}
}
