/*
 * Drives gameplay video recording through Everyplay and keeps the player's on/off choice in player
 * prefs. Awake registers the instance, loads the saved choice, shows the option label and
 * subscribes to Everyplay and shell events; OnDestroy removes each of those subscriptions.
 * Recording starts when Everyplay reports it is ready while the choice is on, or when
 * ToggleRecording turns the choice on, and the share buttons appear once recording starts. When
 * recording stops with the choice on, match details are attached as metadata and the sharing
 * dialog opens; closing that dialog starts a new recording.
 */
using System.Collections.Generic;
using Models;
using Localization;
using CydaNix;
using FirstStrike.Player;

public class EveryplayManager : GameStatusListenerMonoBehaviour
{
	private static EveryplayManager _instance;
	public UnityEngine.GameObject[] shareButtons;
	private bool recEnabled;
	public tk2dTextMesh optionText;
	public UnityEngine.GameObject optionRecCircle;

	public static EveryplayManager Instance
	{
		get
		{
			return _instance;
		}
	}

	public void Awake()
	{
		SetInstance();
		// Called with false before the ready event is hooked, so the share buttons start hidden.
		OnReadyForRecording(false);
		SetRecording();
		Everyplay.SetMaxRecordingMinutesLength(8);
		
		Everyplay.ReadyForRecording += OnReadyForRecording;
		Everyplay.RecordingStarted += OnRecordingStarted;
		Everyplay.RecordingStopped += OnRecordingStopped;
		
		Everyplay.UploadDidComplete += OnUploadDidComplete;
		Everyplay.WasClosed += OnWasClosed;

		// Game-status listening is set up only after the shell reports the game is set up, not
		// here in Awake.
		Shell.GameIsSetUp += OnGameIsSetUp;
	}

	public void OnGameIsSetUp()
	{
		SetupGameStatusListener();
	}

	public void OnDestroy()
	{
		Everyplay.ReadyForRecording -= OnReadyForRecording;
		Everyplay.RecordingStarted -= OnRecordingStarted;
		Everyplay.RecordingStopped -= OnRecordingStopped;
		
		Everyplay.UploadDidComplete -= OnUploadDidComplete;
		Everyplay.WasClosed -= OnWasClosed;

		Shell.GameIsSetUp -= OnGameIsSetUp;

		TearDownGameStatusListener();
	}

	private void SetInstance()
	{
		// A second manager logs an error and leaves the first one as Instance, yet its Awake still
		// subscribes it to every event.
		if (_instance == null)
		{
			_instance = this;
		}
		else{
			UnityEngine.Debug.LogError("Trying to set Instance of EveryplayManager, but there is already one: "+_instance);
		}
	}
	
	public void RecordingStart()
	{
		Everyplay.StartRecording();
	}
	
	public void RecordingStop()
	{
		Everyplay.StopRecording();
	}
	
	public void RecordingShare()
	{
		Everyplay.StopRecording();
	}

	public void ToggleRecording()
	{

		this.recEnabled=!this.recEnabled;
		SaveRecording();
		// Compares the new choice with Everyplay's live state, so a toggle starts or stops
		// recording only when the two differ.
		if (Everyplay.IsRecording () && !this.recEnabled) {
			Everyplay.StopRecording();
		}else if (this.recEnabled && !Everyplay.IsRecording()) {
			Everyplay.StartRecording();
		}
		SetOptionGraphics ();
	}
	

	public void SetOptionGraphics(){
		if (this.recEnabled) {
			this.optionRecCircle.SetActive(true);
			this.optionText.text=LocalizationManager.getLocalizedString("v13_ToggleReplayOn","- on -");
		}else{
			this.optionRecCircle.SetActive(false);
			this.optionText.text=LocalizationManager.getLocalizedString("v13_ToggleReplayOff","- off -");
		}
	}
	
	public void OnReadyForRecording(bool enabled)
	{
		// When Everyplay is not ready or recording is switched off, the share buttons are hidden;
		// OnRecordingStarted shows them again.
		if(enabled && this.recEnabled)
		{
			Everyplay.StartRecording();
			this.SetOptionGraphics();
		}
		else
		{
			this.ToggleButtons(false);
		}
	}
	
	public void OnRecordingStarted()
	{
		this.ToggleButtons(true);
	}
	
	public void OnRecordingStopped()
	{
		if (this.recEnabled) {
			Dictionary<string, object> metadata = new Dictionary<string, object>();
			// Reads the alliance, enemy count, super weapon and hardcore flag from the shell and
			// the player selection at the moment recording stops.
			metadata.Add ("PLAYER_NATION", Shell.Instance.Game.GetPlayerAlliance().Name);
			metadata.Add ("ENEMY_COUNT", PlayerSelection.Instance.NumCPUEnemies);
			metadata.Add ("SUPER_WEAPON", PlayerSelection.Instance.ResearchedSuperWeapon.ToString());
			if (PlayerSelection.Instance.HardcoreMode) {
				metadata.Add ("HARDCORE","ON");
			}else{
				metadata.Add ("HARDCORE","OFF");
			}
			Everyplay.SetMetadata (metadata);
			Everyplay.ShowSharingModal ();
		} else {
			this.ToggleButtons(false);
		}

	}
	
	public void OnUploadDidComplete(int videoId){
		
	}
	
	public void OnWasClosed()
	{
		Everyplay.StartRecording();
	}

		public override void HandleGameStatePaused(){
		}
		
		public override void HandleGameStateResumed(){
		}

		public override void HandleGameStateReset(){
		}

	private void SetRecording()
	{
		// A missing key and a stored 0 both mean off, so recording stays off until the player
		// turns it on; any non-zero value means on.
		if (PlayerPrefsCommon.HasKey ("RecEnabledPostHotfix"))
		{
			if (PlayerPrefsCommon.GetInt("RecEnabledPostHotfix",0) == 0)
			{
				this.recEnabled=false;
			}
			else
			{
				this.recEnabled=true;
			}
		} 
		else 
		{
			this.recEnabled=false;
		}
		SetOptionGraphics ();
	}
	
	private void SaveRecording()
	{
		if (this.recEnabled) {
			PlayerPrefsCommon.SetInt("RecEnabledPostHotfix",1);
		} 
		else 
		{
			PlayerPrefsCommon.SetInt("RecEnabledPostHotfix",0);
		}
		
	}

	private void ToggleButtons(bool state)
	{
		foreach (UnityEngine.GameObject shareButton in this.shareButtons) {
			shareButton.SetActive(state);	
		}
	}
}
