/*
 * Does the same state dispatching as the plain listener, but as a Unity component whose hooks are
 * public. It takes its model from Shell.Instance.Game instead of a parameter. Subclasses call
 * SetupGameStatusListener once that game exists and TearDownGameStatusListener before dropping it.
 */
using UnityEngine;
using Models;
using System;

namespace Models {
public class GameStatusListenerMonoBehaviour: MonoBehaviour, Models.IGameStatusListener {
	protected IGameModel gm;
	
	public GameStatusListenerMonoBehaviour() {

	}
		
	#region IGameStatusListener implementation
	
	//Set this up after gm is created
	protected void SetupGameStatusListener() {
		gm = Shell.Instance.Game;
		
		// Removing before adding leaves exactly one subscription when setup is repeated against
		// the same model.
		gm.GameStateChangedEvent -= HandleGameStateChangedEvent;
		gm.GameStateChangedEvent += HandleGameStateChangedEvent;		
	}
	protected void TearDownGameStatusListener() {
		// Needs a prior setup, because a null gm throws here.
		gm.GameStateChangedEvent -= HandleGameStateChangedEvent;
		gm = null;
	}
	private void HandleGameStateChangedEvent(object sender, System.EventArgs e) {
		// The sender must be the very model fetched from Shell.Instance.Game, or this throws.
		if(gm != (IGameModel)sender) {
			throw new System.Exception("Game model mismatch");
		}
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
	public virtual void HandleGameStateInit() {
		
	}
	public virtual void HandleGameStateStarted() {
		
	}
	public virtual void HandleGameStatePaused() {
		
	}
	public virtual void HandleGameStateResumed() {
		
	}
	public virtual void HandleGameStateStopped() {
		
	}
	public virtual void HandleGameStateReset() {
		
	}
	#endregion	
}
}
