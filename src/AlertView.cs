/*
 * Shows an alert with a headline, body text, button label and image. SetContent fills it in,
 * starts its intro animation and a timed sound, and types the headline and body out through the
 * menu switcher's DecodeText coroutine. A click on the button hands the label text to the callback
 * the caller supplied.
 */
using UnityEngine;

public class AlertView : MonoBehaviour {
	public const string STR_BUTTON = "OK";
	
	public tk2dTextMesh headline;
	public tk2dTextMesh text;
    public tk2dTextMesh btnLabel;
    public tk2dUIItem btn;
	public Renderer image;
	public Animation playanim;
	
	public SoundMachine sm;
	
	private Menuswitcher menuswitcher;
	
	public System.Action<string> buttonAction;
	
	
	// Use this for initialization
	void Start () {
		menuswitcher = Shell.Instance.Menuswitcher;
		
		FontSwitcher.Instance.SetFontOnTextMeshes(new tk2dTextMesh[3] { headline, text, btnLabel });
	}
	
	/// <summary>
	/// Removes the click handler from btn when this alert is destroyed.
	/// </summary>
	void OnDestroy() {
		image = null;
		btn.OnClickUIItem -= OnBtnClick;
	}
	
	public void SetContent(string headlineText, string textText, string btnLabelText, Texture2D img, System.Action<string> buttonAction) {
		playanim.Play("tutorialanimation");
		// Dividing by the time scale keeps the animation at real-time speed while game time is
		// scaled, e.g. timeScale 0.5 gives speed 2.
		playanim.GetComponent<Animation>()["tutorialanimation"].speed = 1.0f/Time.timeScale;
		// The public sm field is replaced on every call with the SoundMachine on the object named
		// "Main Camera".
		sm = GameObject.Find("Main Camera").GetComponent<SoundMachine>();
		menuswitcher =Shell.Instance.Menuswitcher;
		if (sm != null) {
			sm.StartExternalTimedSoundPlay(2,4.0f);
		}
		if(menuswitcher != null) {
			// Both decode coroutines run on this component, so Unity stops them if the alert is
			// destroyed or its GameObject is deactivated.
			StartCoroutine(menuswitcher.DecodeText(headlineText,headline,0.02f));
		} else {
			print("Alertview has no menuswitcher");
		}
		if(menuswitcher != null) {
		StartCoroutine(menuswitcher.DecodeText(textText,text,0.001f));
		} else {
			print("Alertview has no menuswitcher");
		}		
		btnLabel.text = btnLabelText;
		btnLabel.Commit();
		image.material.mainTexture = img;
		this.buttonAction = buttonAction;
		// Removed before it is added, so it is subscribed once however often SetContent runs.
		// OnBtnClick and OnDestroy remove it, so one click fires buttonAction once.
		btn.OnClickUIItem -= OnBtnClick;
		btn.OnClickUIItem += OnBtnClick;
	}
	
	private void OnBtnClick(tk2dUIItem item) {
		btn.OnClickUIItem -= OnBtnClick;
		// Passes the label set in SetContent, so callers can tell which button text was clicked.
		buttonAction(btnLabel.text);
	}
}
