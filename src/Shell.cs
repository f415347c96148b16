/*
 * Runs the app as a persistent singleton that builds the game once the scene starts. Awake keeps
 * only the first copy and picks the phone or pad UI camera and radial menu. Start then builds the
 * GameModel, links it to the scene's GameView and the AI maps, starts analytics, music and
 * SocialMedia, and raises GameIsSetUp last. At any later time it can show one alert at a time,
 * parented to the chosen UI camera, and it reports opening and closing through AlertViewEvent. It
 * can also run a callback after a delay.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using CydaNix;

public sealed class Shell : MonoBehaviour {
	
	/// <summary>
	/// Sent with AlertViewEvent: IsActive is true when an alert opens and false when it closes.
	/// </summary>
	public class AlertViewEventArgs : EventArgs
	{
		public bool IsActive{get; set;}
	}

    #region FIELDS  
    private static Shell _instance;
    private Models.GameModel _game;
    
    //------------
    //- ALERT VIEW
    GameObject alertViewGO = null;
    /// <summary>
    /// Holds Time.timeScale as it was when the latest alert was shown.
    /// </summary>
    float alertViewTimescaleStore;
    //--------------
	
	private AudioSource musicplayer;
	public SoundMachine sm;
    
    private PlayerPrefsCommon pPrefsCommon;
    #endregion	
	
	#region VIEWER AND EDITOR
	/// <summary>
	/// Static, so listeners can subscribe before any Shell exists; it is raised once at the end of
	/// StartApp.
	/// </summary>
	public static event System.Action GameIsSetUp;
    public event System.EventHandler AlertViewEvent;
	#endregion
    #region GETTERS & SETTERS
    public static Shell Instance {
        get {
            return _instance;
        }
    }
	
	    private bool _isMobileLayout;
	    public  bool TESTING_ONLY_IsIPhone;

	    /// <summary>
	    /// Both variants are assigned in the scene; SetDevice destroys the unused one and keeps the
	    /// other in _uiCam.
	    /// </summary>
	    public  GameObject uiCamPhone;
	    public  GameObject uiCamPad;
	    private GameObject _uiCam;
	    public GameObject UiCam {
	        get { return _uiCam; }
	    }
	    private Menuswitcher _menuswitcher;
	    public Menuswitcher Menuswitcher {
	        get { return _menuswitcher; }
	    }
	
	    public  GameObject radialPhone;
	    public  GameObject radialPad;
	    private GameObject _radialmenu;
	    public GameObject Radialmenu {
	        get { return _radialmenu; }
	    }
	    private radialmaster _radialmaster;
	    public radialmaster Radialmaster {
	        get { return _radialmaster; }
	    }
	
	    public bool IsMobileLayout{
	        get{ return _isMobileLayout; }
	    }
    public Models.GameModel Game{
        get{ return _game; }
    }

    #endregion
    #region UNITY FUNCTIONS
    void Awake(){
		// This runs before the duplicate check, so a duplicate is also marked persistent just
		// before it is destroyed.
		DontDestroyOnLoad(this);
		// Only the first copy becomes Instance. A later one, from loading the scene again, is
		// destroyed before it sets anything up.
		if (_instance == null){
            _instance = this;
        } else {
            Destroy(gameObject);
            return;
        }
		
        // Runs in Awake so UiCam, Menuswitcher and Radialmenu are set before any Start reads them.
        SetDevice();
    }
    // Use this for initialization
    void Start () {     
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
		
        // StartApp runs when the genuine check is unavailable or passes; only a failed check goes
        // to ByeBye.
        if(Application.genuineCheckAvailable){
            if(Application.genuine){        
                StartApp();
            } else {
                ByeBye();
            }
        } else {
            StartApp();
        }
    }
    
    void OnDestroy(){
        CleanUpApp();   
    }
    #endregion
	
    #region SYSTEM FUNCTIONS
    private void StartApp(){
		
		//--- Setup GAME MODEL -------------
		_game = new Models.GameModel();
		// Needs an active object named "Game" with a GameView, or this throws a
		// NullReferenceException.
		GameView view = GameObject.Find("Game").GetComponent<GameView>();
		view.model = _game;
		_game.SetView(view);
		//----------------------------------
		
        AI.DecisionMap.Instance.SetupGameModel(_game);
        AI.RocketMap.Instance.SetupGameModel(_game);
		
		pPrefsCommon =new PlayerPrefsCommon();
		AnalyticsCommon.startSession("ANALYTICS_API_KEY_PLACEHOLDER");
		
		// sm must be assigned in the inspector before Start.
		musicplayer = sm.MusicTrack;
		musicplayer.enabled=true;
		
		SocialMedia.Instance.Init();
		
		if(GameIsSetUp != null)
			GameIsSetUp();
				
    }
    
    private void ByeBye(){          
		
    }
    
    private void OnApplicationPause(bool pauseStatus){
        if(pauseStatus){
        } else {
        }
    }
    
    private void SetDevice(){
        // GameObject.Find returns only active objects, so both UI cameras must start disabled;
        // SetDevice enables the chosen one itself.
        if(GameObject.Find("UICamera") || GameObject.Find("UICamera_iPhone")){
            throw new Exception("Found an UICamera enabled on start. Please disable both!");
        }
        
        // Android phones get the phone layout; every other device gets the pad layout.
        _isMobileLayout = NaturalOrientation.IsAndroidPhone;
        if (_isMobileLayout){ 
			Destroy(uiCamPad);
            _uiCam = uiCamPhone;
			
			Destroy(radialPad);
			_radialmenu = radialPhone;
        }else
		{
			Destroy(uiCamPhone);
            _uiCam = uiCamPad;
			
			Destroy(radialPhone);
			_radialmenu = radialPad;
		}
		
			
		_uiCam.SetActive(true);
		_menuswitcher = _uiCam.GetComponent<Menuswitcher>();
        
		
		_radialmaster = _radialmenu.GetComponent<radialmaster>();
    }
    
    private void CleanUpApp(){
        
    }
	
	public void AskForReview(){
		
	}
	
	/// <summary>
	/// The coroutine runs on this object, so it stops if the Shell is disabled or destroyed.
	/// WaitForSeconds uses scaled time, so a delay of 2 takes 4 real seconds at timeScale 0.5.
	/// </summary>
	public void CallDelayed(Action method, float delay){
		StartCoroutine(Delayer(method, delay));
	}
	
	IEnumerator Delayer(Action method, float delay){
		yield return new WaitForSeconds(delay);
		method();
	}
    #endregion     
    
    #region UI INTERACTION
    public void ShowAlertView(string headline, string text, Texture2D texture = null, Action<string> buttonAction = null)
    {
        // Only one alert exists at a time: an open one is hidden first, and it raises its own
        // IsActive false event.
        if(alertViewGO){
            HideAlertView();
        }
        
        alertViewTimescaleStore = Time.timeScale;
        AlertViewEventArgs args = new AlertViewEventArgs();
        args.IsActive = true;
        if(AlertViewEvent != null){
            AlertViewEvent(this, args);
        } 
        
		// The prefab matches the layout chosen in SetDevice.
		if(!_isMobileLayout)
		{
			alertViewGO = (GameObject)GameObject.Instantiate(Resources.Load("AlertView"));
		}else
		{
			alertViewGO = (GameObject)GameObject.Instantiate(Resources.Load("AlertViewMobile"));
        }
        
        // Parenting to the UI camera makes the alert render in that camera's UI space.
        alertViewGO.transform.parent = Instance.UiCam.transform;
        alertViewGO.transform.localPosition = new Vector3(0f, 0f, 1f);
        
        AlertView alertViewScript = alertViewGO.GetComponent("AlertView") as AlertView;
		// The single button is always labelled "OK"; buttonAction, if given, is passed on to
		// AlertView.
		alertViewScript.SetContent(headline, text, "OK", texture, buttonAction);		   
    }
    
    public void HideAlertView()
    {
        if(alertViewGO){
            Destroy(alertViewGO);
            alertViewGO = null;
            // Runs after the prefab instance is destroyed, so Unity can free assets that were
            // loaded for it.
            Resources.UnloadUnusedAssets();
            
            AlertViewEventArgs args = new AlertViewEventArgs();
            args.IsActive = false;
            if(AlertViewEvent != null){
                AlertViewEvent(this, args);
            } 
        }
    }
    #endregion    
}
