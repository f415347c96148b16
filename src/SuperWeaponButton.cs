/*
 * Drives one selectable super-weapon button on a SuperWeaponScreen. It finds its "Button" and
 * "Lock" children and the parent screen in Awake, forwards clicks to the screen, and redraws
 * itself whenever the screen raises OnUpdate or the game state resets. Its look comes from
 * UnlockManager, which says whether the weapon can be chosen, and from PlayerSelection, which
 * holds the chosen weapons.
 */
using UnityEngine;
using FirstStrike.UI;

using Localization;
using Models;
using FirstStrike.Player;

public class SuperWeaponButton : GameStatusListenerMonoBehaviour{
	
	public SuperWeaponTypes weaponType;

	public int unselectedID;
	public int selectedID;

	protected tk2dSprite button;
	protected tk2dSprite lockIcon;
	
	protected bool buttonEnabled;
	protected bool locked;
	
	private SuperWeaponScreen superWeaponScreen;
	
	void Awake() {

		button = transform.FindChild("Button").GetComponent<tk2dSprite>();
		lockIcon = transform.FindChild("Lock").GetComponent<tk2dSprite>();
		superWeaponScreen = gameObject.GetComponentInParent<SuperWeaponScreen>();
		
		UpdateButtonState();
	}
	
	void Start() {
		SetupGameStatusListener();
	}
	
	void OnDestroy() {
		TearDownGameStatusListener();
	}
	
	public override void HandleGameStateReset() {
		Reset();
	}
	
	void OnEnable() {
		// Relies on Awake having cached superWeaponScreen; the handlers are removed again in
		// OnDisable.
		gameObject.GetComponent<tk2dUIItem>().OnClick += OnClick;
		superWeaponScreen.OnUpdate += UpdateButtonState;
	}

	void OnDisable() {
		gameObject.GetComponent<tk2dUIItem>().OnClick -= OnClick;
		superWeaponScreen.OnUpdate -= UpdateButtonState;
	}
	
	// Restores this menu back to its initial state when instantiated
	private void Reset() {
		UpdateButtonState();
	}


	private void OnClick() {
		superWeaponScreen.OnClick(weaponType);
	}
	
	private void UpdateButtonState() {
		// Starts from the locked, disabled, unselected look, then unlocks and enables the button
		// only if the weapon is unlocked.
		DisableButton();
		LockButton();
		ButtonInactive();
		
		if (UnlockManager.Instance.IsSuperWeaponUnlocked(weaponType)) {
			UnlockButton();
			EnableButton();
		}
		
		// check if the superWeapon is selected
		// then show it as highlighted
		// and activate the appropriate highlight image

		SuperWeaponTypes[] chosenWeapons = PlayerSelection.Instance.ChosenWeapons;
		// A chosen weapon shows its selected sprite, and the highlighter for its slot moves onto
		// it; slot 0 wins if both slots hold this type.
		if (chosenWeapons[0] == weaponType || chosenWeapons[1] == weaponType) {
			ButtonActive();

			if (chosenWeapons[0] == weaponType) {
				superWeaponScreen.highlighters[0].transform.position = button.transform.position;
			}
			else if (chosenWeapons[1] == weaponType) {
				superWeaponScreen.highlighters[1].transform.position = button.transform.position;
			}
		}
	}
	
	public void EnableButton() {

		// Clicks are taken by the Collider on the sprite's parent, so toggling that Collider is
		// what makes the button usable.
		button.transform.parent.GetComponent<Collider>().enabled = true;

		buttonEnabled = true;
	}
	
	public void DisableButton() {

		button.transform.parent.GetComponent<Collider>().enabled = false;

		buttonEnabled = false;
	}
	
	public void ButtonActive() {
		button.SetSprite(selectedID);
	}
	
	public void ButtonInactive() {
		button.SetSprite(unselectedID);
	}
	
	public void LockButton() {
		lockIcon.GetComponent<Renderer>().enabled = true;
		button.color = new Color(1, 1, 1, 0.25f);
		button.SetSprite(unselectedID);
		locked = true;
	}
	
	public void UnlockButton() {
		lockIcon.GetComponent<Renderer>().enabled = false;
		button.color = new Color(1, 1, 1, 1);
		locked = false;
	}
	

	public SuperWeaponTypes GetSuperWeaponType {
		get {
			return weaponType;
		}
	}
}
