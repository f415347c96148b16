/*
 * Base behaviour for a HUD button built from child objects named Button, Lock and Status plus a
 * child progress bar; each subclass decides the enabled and locked look in UpdateButtonState.
 * Awake must run first, because every other method uses the components it finds. InitAndStart
 * resets the button and then subscribes the click handler. ShowProgressBar dims the button, runs
 * the bar's countdown and, once the same time has passed, asks the subclass to refresh the button.
 */
using UnityEngine;
using System.Collections;

public abstract class HUDButton : MonoBehaviour, IHUDButton {
	protected tk2dSprite button;
	protected tk2dSprite lockIcon;
	protected tk2dTextMesh statusText;
	protected ProgressbarMenu progressBar;
	protected bool buttonEnabled;
	protected bool locked;

	
	public virtual void Awake() {
		// get the tk2d components
		button		= transform.FindChild("Button").GetComponent<tk2dSprite>();
		lockIcon	= transform.FindChild("Lock").GetComponent<tk2dSprite>();
		statusText	= transform.FindChild("Status").GetComponent<tk2dTextMesh>();
		progressBar	= GetComponentInChildren<ProgressbarMenu>();
	}
	
	public virtual void InitAndStart() {
		// Reset removes the click handler before the next line adds it, so calling InitAndStart
		// again still leaves exactly one subscription.
		Reset();
		// everytime we can use the button, it sends this event
		gameObject.GetComponent<tk2dUIItem>().OnClick += OnClick;
	}
	
	public virtual void Reset() {
		progressBar.Reset();
		UpdateButtonState();
		// Removing a handler that was never added has no effect, so Reset can run before the first
		// InitAndStart.
		gameObject.GetComponent<tk2dUIItem>().OnClick -= OnClick;
	}
	
	protected abstract void UpdateButtonState();
	
	protected virtual void OnClick() { }
	
	public void ShowProgressBar( float time ) {
		DisableButton();
		progressBar.DoCountown(time);
		StartCoroutine(ResetButton(time));
	}
	
	private IEnumerator ResetButton(float time) {
		yield return new WaitForSeconds(time);
		UpdateButtonState();
	}
	
	public void EnableButton() {
		button.color			= new Color(1,1,1,1);
		// Clicks are taken by the collider on the button sprite's parent, so turning it off is
		// what stops input; the colour change only dims the sprite.
		button.transform.parent.GetComponent<Collider>().enabled = true;
		buttonEnabled			= true;
	}
	
	public void DisableButton() {
		button.color			= new Color(1,1,1, 0.25f);
		button.transform.parent.GetComponent<Collider>().enabled = false;
		buttonEnabled			= false;
	}
	
	/// <summary>
	/// Locking only shows the lock icon; whether the button takes clicks is set separately by
	/// EnableButton and DisableButton.
	/// </summary>
	public void LockButton() {
		lockIcon.GetComponent<Renderer>().enabled		= true;
		locked					= true;
	}
	
	public void UnlockButton() {
		lockIcon.GetComponent<Renderer>().enabled		= false;
		locked					= false;
	}
}
