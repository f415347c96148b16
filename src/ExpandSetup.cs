/*
 * On Awake, turns the object once relative to the globe's centre. LookToCountry then aims it at a
 * target and moves the arrow out along the arrow's own x axis by half the distance: for a target 6
 * units away, the arrow moves 3 units.
 */
using UnityEngine;

public class ExpandSetup : MonoBehaviour {
	public Transform arrow;
	// Use this for initialization
	void Awake () {

			Vector3 core = Vector3.zero;
			this.transform.LookAt (core, Vector3.up);
			this.transform.Rotate (new Vector3 (-90 , 0 , 0));
			this.transform.Rotate (new Vector3 (0 , -90 , 0));

	}

	public void LookToCountry(Vector3 target){
		this.transform.LookAt (target, this.transform.up);
		arrow.localPosition = new Vector3 (0, 1, 0);
		float distance = (this.transform.position - target).magnitude;
		arrow.Translate(new Vector3(distance*0.5f, 0, 0));
	}
	
	
}
