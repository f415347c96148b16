/*
 * Plays a timed splash with IMGUI. A full-screen texture is shown first, then a matte and an image
 * fade in over a cropped, centred area, and then a second matte fades over them. At five seconds
 * it asks the menu switcher once for the title menu. At six seconds it removes itself, and a mouse
 * click skips ahead.
 */
using UnityEngine;

public class LoadingScreen : MonoBehaviour {

	public Texture2D Meetload;
	public Texture2D blackmatte;
	public Texture2D fussverkehr;
	
	private Menuswitcher menuswitcher;
	private bool switched = false;
	private float timer = 0.0f;
	
	public float alpha0;
	public float alpha1;
	public float alpha2;
	public float alpha3;
	
	public float screenratio;
	public float texratio;
	public Rect aspectrect;
	public Rect aspectrect2;
	

	// Use this for initialization
	void Start () {
		menuswitcher = Shell.Instance.Menuswitcher;
		
		// Both ratios are width divided by height, e.g. 1920x1080 gives 1.778.
		screenratio = 1.0f/Screen.height*Screen.width;
		texratio = 1.0f/fussverkehr.height*fussverkehr.width;
	
		// The image fills the screen and is cropped: a 1024x768 texture (1.333) on 1920x1080 gets
		// width 1920, height 1440 and y -180, so it runs past the top and bottom.
		if(texratio < screenratio) {
			aspectrect = new Rect(0.0f,Screen.height/2.0f-1.0f*fussverkehr.height/fussverkehr.width*Screen.width/2,Screen.width*1.0f,1.0f*fussverkehr.height/fussverkehr.width*Screen.width);
			aspectrect2 = new Rect(0.0f,0.0f,Screen.width*1.0f,1.0f*fussverkehr.height/fussverkehr.width*Screen.width);
		} else {
			aspectrect = new Rect(Screen.width/2.0f-1.0f*fussverkehr.width/fussverkehr.height*Screen.height/2,0.0f,1.0f*fussverkehr.width/fussverkehr.height*Screen.height,Screen.height*1.0f);
			aspectrect2 = new Rect(Screen.width/2.0f-1.0f*fussverkehr.width/fussverkehr.height*Screen.height/2,0.0f,1.0f*fussverkehr.width/fussverkehr.height*Screen.height,Screen.height*1.0f);
		}
		
		
	}
	
	// Update is called once per frame
	void Update () {
		timer += Time.deltaTime;
		
		alpha0 = 1.0f;
		// alpha1 ramps in over 0 to 1 s, alpha2 over 1 to 2 s and alpha3 over 4 to 5 s. Each is
		// negative before its start, e.g. at 1.5 s alpha2 is 0.5 and alpha3 is -2.5.
		alpha1 = Mathf.Min(timer,1.0f);
		alpha2 = Mathf.Min(timer-1.0f,1.0f);
		alpha3 = Mathf.Min(timer-4.0f,1.0f);
		
		if(timer>=5.0f) {
			alpha0 = 0.0f;
			alpha1 = 0.0f;
			alpha2 = 0.0f;
			// From 5 s only the last matte is drawn, fading from 1 to 0 by 6 s, and switched
			// ensures the menu change is requested once.
			alpha3 = 6.0f-timer;
			if(!switched) {
				menuswitcher.Do_ToMenu((int)Menuswitcher.MainMenus.Title_1a);
				switched = true;
			}
		}
		
		if(timer >= 6.0f) {
			// Destroys only this component, not its GameObject.
			Destroy(this);
		}		
		if(Input.GetKeyDown(KeyCode.Mouse0)) {
			// A click before 2 s jumps to the fully shown image. A later click jumps to 6 s, so on
			// the next frame the menu switch is still requested before the component is destroyed.
			if(timer < 2.0f) {
				timer = 2.0f;
			} else if(timer < 6.0f) {
				timer = 6.0f;
			}
				
		}
	}
	
	void OnGUI() {
		
		// The draw order sets the stacking: each later texture is drawn over the ones before it.
		GUI.color = new Color(1.0f,1.0f,1.0f,alpha0);
		GUI.DrawTexture(new Rect(0.0f,0.0f,Screen.width,Screen.height),Meetload);
		GUI.color = new Color(1.0f,1.0f,1.0f,alpha1);
		GUI.DrawTexture(aspectrect,blackmatte);
		GUI.color = new Color(1.0f,1.0f,1.0f,alpha2);
		GUI.DrawTexture(aspectrect,fussverkehr);
		GUI.color = new Color(1.0f,1.0f,1.0f,alpha3);
		GUI.DrawTexture(aspectrect,blackmatte);
		
	}
	
}
