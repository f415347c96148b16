/*
 * Holds the HUD buttons found under this object and starts or resets them together. InitAndStart
 * runs each button's InitAndStart once, until Reset resets every button and clears the flag. A
 * game-state reset calls Reset through the status listener.
 */
using FirstStrike;
using FirstStrike.Player;
using Models;
using UnityEngine;

	public class HUD : GameStatusListenerMonoBehaviour
	{
		private HUDButton[] buttons;
		private static HUD _instance;
		// Flag to store whether the buttons have been inited yet.
		private bool inited;
	
		public bool alignleft = false;
		public Camera GUICam; 
		
		
		
		
		// Use this for initialization
		private void Awake () 
		{
			if (_instance == null) {
				_instance = this;
			}
			this.buttons = this.GetComponentsInChildren<HUDButton>();
			// With alignleft, the HUD moves to 100 world units right of the screen's left edge at
			// mid height and keeps its own z.
			if (alignleft && GUICam != null) {
				Vector3 guiPos = GUICam.ScreenToWorldPoint(new Vector3(0, Screen.height / 2f, 1));
				this.transform.position = new Vector3(guiPos.x + 100, guiPos.y, this.transform.position.z);
				
			}
		}
		private void Start () 
		{
			this.SetupGameStatusListener ();
		}
		private void OnDestroy () 
		{
			this.TearDownGameStatusListener ();
		}
		
		public override void HandleGameStateReset ()
		{
			this.Reset ();
		}
		
		public void InitAndStart ()
		{
			if (this.inited)
			{
				return;
			}
		
			foreach (HUDButton button in this.buttons)
			{
				button.InitAndStart ();
			}
			
			this.inited = true;
		} // End of InitAndStart.
		
		public void Reset ()
		{
			foreach (HUDButton button in this.buttons)
			{
				button.Reset ();
			}
			
			this.inited = false;
		} // End of Reset.
		
		public static HUD Instance
		{
			get
			{
				return _instance;
			}
		}
	}
