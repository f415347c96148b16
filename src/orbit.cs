using UnityEngine;

public class orbit : MonoBehaviour {
	public float rotationSpeed = 5.0f;
	
	void Start ()
	{
	
	}
	
	void Update()
	{
		// The unscaled frame time keeps the spin rate in real time when the game is slowed or
		// paused.
		this.transform.Rotate(0, rotationSpeed * Time.unscaledDeltaTime, 0);
	}
}
