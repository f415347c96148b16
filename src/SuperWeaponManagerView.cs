/*
 * Unity-side partner of SuperWeaponManagerModel: on enable it creates the model if needed,
 * registers itself as the model's view and finds the super weapon HUD button. It runs the progress
 * timer and passes HUD changes to the button only when the model is marked human and a button was
 * found. The killer coroutine raises a flag for a short time so that running timers stop; it runs
 * when the model resets and when the game stops.
 */
using UnityEngine;
using System.Collections;

public class SuperWeaponManagerView : Models.GameStatusListenerMonoBehaviour, ISuperWeaponManagerView, IObserver {
	private SuperWeaponManagerModel model;
	private SuperWeaponController superWeaponController;
	private IHUDButton hudButton;
	bool coroutineexit = false;

	private void OnEnable() {
		if(model==null) {
			model = new SuperWeaponManagerModel();
		}
		model.SetView(this);
		// The button is found by object name; if that object is missing, Find returns null and
		// this line throws.
		superWeaponController	= GameObject.Find("Do_NewSuperWeapon_").GetComponent<SuperWeaponController>();
		hudButton				= superWeaponController;
	}
	private void OnDisable() {
		model.SetView(null);
	}

	private void Start() {
		SetupGameStatusListener();
	}

	private void OnDestroy() {
		TearDownGameStatusListener();
	}

	public SuperWeaponManagerModel GetModel() {
		return model;
	}

	public void StartCoroutineKiller() {
		StartCoroutine(CoroutineKiller());
	}

	public void StartProgressDelay() {
		StartCoroutine(ProgressDelay());
	}

	public void LockHudButton() {
		if ( model.IsHuman && hudButton != null ) {
			hudButton.LockButton();
		}
	}
	
	public void DisableHudButton() {
		if ( model.IsHuman && hudButton != null ) {
			hudButton.DisableButton();
		}
	}
	
	public void UnlockHudButton() {
		if ( model.IsHuman && hudButton != null ) {
			hudButton.UnlockButton();
		}
	}

	public void ShowHudProgressbar(float totalTime) {
		if ( model.IsHuman && hudButton != null ) {
			hudButton.ShowProgressBar(totalTime);
		}
	}

	public void SetHudButtonStatusLabel(string labelText) {
		if ( model.IsHuman && hudButton != null ) {
			// The label is set through the concrete controller, since SetButtonStatusLabel is
			// defined on SuperWeaponController.
			superWeaponController.SetButtonStatusLabel(labelText);
		}
	}

	public void EnableHudButton() {
		if ( model.IsHuman && hudButton != null ) {
			hudButton.EnableButton();
		}
	}

	public void PreventControllerFromOverride() {
		superWeaponController.StopOverride = true;
	}

	private IEnumerator ProgressDelay() {
		// The time is read once, so a 30-second research calls OnProgressDone after about 30
		// seconds of game time.
		float	progessTime	= model.GetProgressTime();
		float	i			= 0;
		
		while( i < progessTime) {
			if(coroutineexit) {
				Debug.Log("coroutine is killed");
				yield break;
			}
			yield return new WaitForEndOfFrame();
			// deltaTime follows timeScale, so with a timeScale of 0 the timer stops advancing.
			i += Time.deltaTime;
		}
		model.OnProgressDone();
	}

	private IEnumerator CoroutineKiller() {
		coroutineexit = true;
		// WaitForSeconds counts scaled time, so multiplying by timeScale keeps the flag raised for
		// about 0.2 real seconds; at a timeScale of 2 it waits 0.4 scaled seconds. Any timer that
		// checks the flag in that window stops, including one started during it.
		yield return new WaitForSeconds(0.2f*Time.timeScale);
		coroutineexit = false;
	}

	
	public override void HandleGameStateStopped() {
		StartCoroutineKiller();
	}
}
