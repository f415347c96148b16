using UnityEngine;

public class lookatacore : MonoBehaviour {

	public bool updating;

	// Use this for initialization
	void Awake () {
		// Orients once at Awake only when not updating; the two rotations realign the model axes
		// after facing the origin.
		if (!updating) {//!updating means updating is false
			Vector3 core = Vector3.zero;
			this.transform.LookAt (core, Vector3.up);
			this.transform.Rotate (new Vector3 (-90 , 0 , 0));
			this.transform.Rotate (new Vector3 (0 , -90 , 0));
		}

	}
	
	// Update is called once per frame
	void Update () {
		if (updating) {
			// Continuous mode faces the origin without the extra rotations Awake applies.
			this.transform.LookAt (Vector3.zero, Vector3.up);
		}
	
	}
}
