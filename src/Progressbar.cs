/*
 * Drives a loading bar made of a background, a fill sprite and a bonus icon, plus a row of rocket
 * slots showing a nation's arsenal. SetToMode picks the bar's sprites and shows it empty,
 * Updatepercentage scales the fill, and Deactivate hides it. UpdateWeaponBar reads the nation set
 * by SetNationModel and fills the rocket slots in order: existing weapons, planned builds, then
 * empty holders up to capacity.
 */
using UnityEngine;
using Models;

public class Progressbar : MonoBehaviour{

	public tk2dSlicedSprite back,front;
	public tk2dSprite bonusicon;
	public tk2dSprite[] rockets;
	/// <summary>
	/// Width of the fill sprite at Start, taken as the full bar; Updatepercentage scales from it.
	/// </summary>
	private float hundredpercent;

	public enum Mode{IDLE,Build,DeBuild,Research,Expand,Cooldown}

	private Mode mode;
	
	private NationModel nationModel;
	
	void Start () {
		hundredpercent = front.dimensions.x;
		Deactivate ();
	}
	
	public void SetNationModel(NationModel nationModel) {
		this.nationModel = nationModel;
	}
	
	public void Updatepercentage(float perc){
		// perc is a fraction: with a full width of 200, 0.25 gives a fill 50 wide. Valid only
		// after Start has read the full width.
		front.dimensions = new Vector2(hundredpercent*perc,front.dimensions.y);
	}
	
	public void SetToMode(Mode mode){
		this.mode = mode; 
		// Build and DeBuild only swap the background, leaving the icon sprite and the rocket slots
		// as they are; IDLE matches no case but still makes the bar visible.
		switch(mode){
		case Mode.Build:
			back.spriteId = back.GetSpriteIdByName("2a_loadingbar-missilebuild");
			break;
		case Mode.DeBuild:
			back.spriteId = back.GetSpriteIdByName("2a_loadingbar-missiledebuild");
			break;
		case Mode.Research:
			back.spriteId = back.GetSpriteIdByName("2a_loadingbar-research");
			bonusicon.spriteId = bonusicon.GetSpriteIdByName("2a_loadingbar-researchicon");
			HideAllWeaponSlots();
			break;
		case Mode.Expand:
			back.spriteId = back.GetSpriteIdByName("2a_loadingbar-expand");
			bonusicon.spriteId = bonusicon.GetSpriteIdByName("2a_loadingbar-expandicon");
			HideAllWeaponSlots();
			break;
		case Mode.Cooldown:
			back.spriteId = back.GetSpriteIdByName("2a_loadingbar-missiledebuild");
			bonusicon.spriteId = bonusicon.GetSpriteIdByName("2a_loadingbar-expandicon");
			HideAllWeaponSlots();
			break;
		}
		bonusicon.GetComponent<Renderer>().enabled = true;
		front.GetComponent<Renderer>().enabled = true;
		back.GetComponent<Renderer>().enabled = true;
		Updatepercentage(0f);
	}
	
	public void Deactivate(){
		bonusicon.GetComponent<Renderer>().enabled = false;
		front.GetComponent<Renderer>().enabled = false;
		back.GetComponent<Renderer>().enabled = false;
		mode = Mode.IDLE;
	}
	
	public void UpdateWeaponBar() {
		// Needs SetNationModel first. Without an alliance, or in the cobalt state, the slots and
		// bar are hidden instead.
		if (nationModel.Alliance == null || nationModel.CurrentState == NationState.States.cobalt ) {
			HideBarAndProgress();
			return;
		}

		NationArsenal arsenal = nationModel.Arsenal;
		AI.TechTree techTree = nationModel.Alliance.GetTechTree();
		tk2dSprite slot = null;
		Weapon.WeaponType weaponType;

		int index = 0;
		HideAllWeaponSlots();
		if(arsenal.MaxRocketCapacity != 0){	// max cap != 0, so the nation has atleast one weapon
			// Walks weapon types by their integer values from Cruise to ICBM, so slot order
			// follows the enum order.
			for (int weaponTypeIndex = (int)Weapon.WeaponType.Cruise; weaponTypeIndex <= (int)Weapon.WeaponType.ICBM; weaponTypeIndex++) {
				weaponType = (Weapon.WeaponType) weaponTypeIndex;

				int totalWeapons = arsenal.NumWeaponsOfType(weaponType);

				for (int i = 0; i < totalWeapons; i++) {
					slot = rockets[index];
					// When disarming, the last weapons of each type are marked for removal: with 3
					// weapons and 1 to debuild, only i = 2 gets the debuild sprite.
					slot.SetSprite(GetSpriteId(slot, techTree, weaponType, nationModel.CurrentState == NationState.States.disarming && i >= totalWeapons - arsenal.NumOfWeaponsToDebuild[weaponTypeIndex] ? "debuild" : "normal"));

					slot.GetComponent<Renderer>().enabled = true;
					index++;
				}

				// Builds in progress are drawn right after that type's existing weapons.
				if (nationModel.CurrentState == NationState.States.building) {
					for (int i = 0; i < arsenal.NumOfWeaponsToBuild[(int)weaponType]; i++) {
						slot = rockets[index];
						slot.SetSprite(GetSpriteId(slot, techTree, weaponType, "build"));

						slot.GetComponent<Renderer>().enabled = true;
						index++;
					}
				}
			}
			
			// Show the remaining half filled capacity boxes for weapons that the nation does not have
			for (; index < arsenal.MaxRocketCapacity; index++) {
				// Example: with capacity 5, two cruise weapons and one IRBM being built fill slots
				// 0 to 2, so slots 3 and 4 get the holder sprite.
				slot = rockets[index];
				slot.SetSprite(slot.GetSpriteIdByName("2a_missile-holder"));
				slot.GetComponent<Renderer>().enabled = true;
			}
		}
	}
	
	/// <summary>
	/// Show a rocket icon which will appear as a full filled box (not half filled box) for the nation
	/// </summary>
	/// <param name="slot">Slot.</param>
	private void ShowWeaponSlot(tk2dSprite slot) {
		slot.GetComponent<Renderer>().enabled = true;
	}
	
	/// <summary>
	/// Hides a rocket icon
	/// </summary>
	/// <param name="slot">Slot.</param>
	private void HideWeaponSlot(tk2dSprite slot) {
		slot.GetComponent<Renderer>().enabled = false;
	}
	
	/// <summary>
	/// Hides all the rocket icons
	/// </summary>
	private void HideAllWeaponSlots() {
		for (int i = 0; i < rockets.Length; ++i) {
			HideWeaponSlot(rockets[i]);
		}
	}
	

	private int GetSpriteId(tk2dSprite slot, AI.TechTree techTree, Weapon.WeaponType weaponType, string state) {
		// Sprite names combine the slot state with a suffix chosen by weapon type and upgrade,
		// such as "2a_missile-build-m2" for an upgraded cruise weapon under construction.
		switch (weaponType) {
			case Weapon.WeaponType.Cruise:
				if (techTree.Cruiseupgrade) {
					return slot.GetSpriteIdByName(string.Format("2a_missile-{0}-m2", state));
				} else {
					return slot.GetSpriteIdByName(string.Format("2a_missile-{0}-small", state));
				}

			case Weapon.WeaponType.IRBM:
				if (techTree.Irbmupgrade) {
					return slot.GetSpriteIdByName(string.Format("2a_missile-{0}-m5", state));
				} else {
					return slot.GetSpriteIdByName(string.Format("2a_missile-{0}-m1", state));
				}

			case Weapon.WeaponType.ICBM:
				if (techTree.Icbmupgrade) {
					return slot.GetSpriteIdByName(string.Format("2a_missile-{0}-m3", state));
				} else {
					return slot.GetSpriteIdByName(string.Format("2a_missile-{0}-m4", state));
				}
		}
		
		Debug.LogWarning("this should NEVER happen");
		return -1;
	}
	
	public void UpdateWeaponBarVisibility(bool visible){

		NationArsenal arsenal = nationModel.Arsenal;
		if (arsenal != null) {
			// With an arsenal, only the first MaxRocketCapacity slots are toggled, as whole
			// GameObjects and renderers; without one, every slot is.
			for (int i = 0; i < arsenal.MaxRocketCapacity; i++) {
				rockets[i].gameObject.active = visible;
				rockets[i].gameObject.GetComponent<Renderer>().enabled = visible;
			}
		} else {
			foreach(tk2dSprite rocket in rockets){
				rocket.gameObject.active = visible;
				rocket.gameObject.GetComponent<Renderer>().enabled = visible;
			} 
		}
	}
	
	public void HideBarAndProgress(){
		// Hides the slots, then hides the bar and sets its mode back to IDLE.
		UpdateWeaponBarVisibility(false);
		Deactivate();		
	}
}
