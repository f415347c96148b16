/*
 * Lets the player choose two super weapons and shows a detail panel for each of the two slots.
 * Buttons call OnClick, which edits PlayerSelection.Instance.ChosenWeapons, raises OnUpdate so
 * every button redraws, then redraws the edited slot and the OK button. Slot panels are indexed by
 * slot number, with three tree sprites and four lines per slot.
 */
using UnityEngine;
using System;

using Localization;
using FirstStrike.UI;
using Models;
using FirstStrike.Player;

public class SuperWeaponScreen : GameStatusListenerMonoBehaviour{
	
	public tk2dSprite okButton;
	public tk2dTextMesh[] weaponName;	
	public tk2dTextMesh[] weaponDescription;	
	public tk2dSprite[] weaponSprite;
	public GameObject[] highlighters;
	public tk2dSprite[] treesprites; // for each of 2 weapons there are 3 sprites the are recolored 
	public tk2dSlicedSprite[] lines; // for each of 2 weapons there are 4 sprites the are recolored 
	public Color whiteColor; 
	public Color orangeColor; 
	
	private SuperWeaponTypes[] currentWeapons;
	
	
	#region UI and Controller Messaging
	
	// Event notifying all the buttons to update their highlight and lock status
	// set on every click on any button
	public event Action OnUpdate;
	
	void Awake() {
		Reset();	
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
	#endregion
	
	// Restores this menu back to its initial state when instantiated
	private void Reset() {
		// Only the panels are cleared; the choice in PlayerSelection stays, and the OK button
		// follows that choice.
		SetGraphics(SuperWeaponTypes.NONE, 0);
		SetGraphics(SuperWeaponTypes.NONE, 1);
		SetOkButton();
	}
	
	
	public void OnClick(SuperWeaponTypes weaponType) {
		// A free slot is filled with the clicked weapon, clicking a selected weapon again clears its slot
		
		currentWeapons = PlayerSelection.Instance.ChosenWeapons;
		// Worked cases: with [NONE, NONE], a click on A gives [A, NONE]; then B gives [A, B]; A
		// again gives [NONE, B]. With [NONE, B], a click on B falls to the last branch and clears
		// slot 1. With both slots full, a third weapon changes nothing and slot 0 is only redrawn.
		int editedIndex = 0;
		
		if (currentWeapons[0] == SuperWeaponTypes.NONE && currentWeapons[1] != weaponType) {
			currentWeapons[0] = weaponType;
			PlayerSelection.Instance.ChosenWeapons = currentWeapons;
			editedIndex = 0;
		}
		else if (currentWeapons[0] != SuperWeaponTypes.NONE && currentWeapons[0] != weaponType && currentWeapons[1] == SuperWeaponTypes.NONE) {
			currentWeapons[1] = weaponType;
			PlayerSelection.Instance.ChosenWeapons = currentWeapons;
			editedIndex = 1;
		}
		else {
			if (currentWeapons[0] == weaponType) {
				currentWeapons[0] = SuperWeaponTypes.NONE;
				PlayerSelection.Instance.ChosenWeapons = currentWeapons;
				editedIndex = 0;
			}
			else if (currentWeapons[1] == weaponType) {
				currentWeapons[1] = SuperWeaponTypes.NONE;
				PlayerSelection.Instance.ChosenWeapons = currentWeapons;
				editedIndex = 1;
			}
		}
		
		// send an event/message to update all the buttons to reflect the selection
		if (OnUpdate != null) {
			// Buttons update first, so a newly chosen button has already moved the slot's
			// highlighter onto itself before SetGraphics shows it.
			OnUpdate();
		}
		
		SetGraphics(currentWeapons[editedIndex], editedIndex);
		SetOkButton();
	}
	
	
	private void SetGraphics(SuperWeaponTypes weaponType, int weaponNumber) {
		// Slot n uses treesprites n*3 to n*3+2 and lines n*4 to n*4+3. An empty slot shows a
		// prompt, a dimmed idle sprite and white lines, and parks its hidden highlighter on the
		// screen.
		if(weaponType == SuperWeaponTypes.NONE){
			weaponName[weaponNumber].text = LocalizationManager.getLocalizedString("06_TM_SelectSuperweapon", "---");
			weaponName[weaponNumber].CheckOverset();
			weaponDescription[weaponNumber].text = " ";
			weaponSprite[weaponNumber].color = new Color(1f,1f,1f,0.25f);
			weaponSprite[weaponNumber].SetSprite("Superweapon_Idle");
			highlighters[weaponNumber].SetActive(false);
			highlighters[weaponNumber].transform.position = this.transform.position;
			treesprites[weaponNumber*3].color = whiteColor;
			treesprites[weaponNumber*3+1].color = whiteColor;
			treesprites[weaponNumber*3+2].color = whiteColor;
			lines[weaponNumber*4].SetSprite("3a_1pxlinewhite");
			lines[weaponNumber*4+1].SetSprite("3a_1pxlinewhite");
			lines[weaponNumber*4+2].SetSprite("3a_1pxlinewhite");
			lines[weaponNumber*4+3].SetSprite("3a_1pxlinewhite");
		} else {
			// Text keys and the sprite name come from the enum name: a type named Foo reads
			// "foo_short" and "foo_description" and shows the sprite "Foo_CanUse".
			weaponName[weaponNumber].text = LocalizationManager.getLocalizedString(weaponType.ToString().ToLower()+"_short", "---");
			weaponName[weaponNumber].CheckOverset();
			weaponDescription[weaponNumber].text = LocalizationManager.getLocalizedString(weaponType.ToString().ToLower()+"_description","---");
			weaponDescription[weaponNumber].CheckOverset();
			weaponSprite[weaponNumber].color = new Color(1f,1f,1f,1f);
			weaponSprite[weaponNumber].SetSprite(weaponType.ToString()+"_CanUse");
			highlighters[weaponNumber].SetActive(true);
			treesprites[weaponNumber*3].color = orangeColor;
			treesprites[weaponNumber*3+1].color = orangeColor;
			treesprites[weaponNumber*3+2].color = orangeColor;
			lines[weaponNumber*4].SetSprite("3a_1pxline-orange");
			lines[weaponNumber*4+1].SetSprite("3a_1pxline-orange");
			lines[weaponNumber*4+2].SetSprite("3a_1pxline-orange");
			lines[weaponNumber*4+3].SetSprite("3a_1pxline-orange");
		}
	}
	
	private void SetOkButton () {
		int selectedWeapons = 0;
		foreach (SuperWeaponTypes currentSuperWeapon in PlayerSelection.Instance.ChosenWeapons) {
			if (currentSuperWeapon != SuperWeaponTypes.NONE) {
				selectedWeapons++;
			}
		}
		// OK becomes opaque and clickable only when at least two chosen entries are set; otherwise
		// it is dimmed and its parent's Collider is off.
		if(selectedWeapons>=2){
			okButton.color = new Color(1f,1f,1f,1f);
			okButton.transform.parent.GetComponent<Collider>().enabled = true;
		} else {
			okButton.color = new Color(1f,1f,1f,0.25f);
			okButton.transform.parent.GetComponent<Collider>().enabled = false;
		}
	}
}
