using UnityEngine;

public class directiontest : MonoBehaviour {
	
	public Transform rockettarget;

	public Vector3 initialup;
	// Use this for initialization
	void Start () {

		// Captures the starting up vector once so LookAt keeps that roll instead of the current
		// one.
		initialup=this.transform.up;

	
}
	
	// Update is called once per frame
	void Update () {

		// Needs rockettarget set, or Update throws every frame.
		this.transform.LookAt (rockettarget.position, initialup);
	}
}
