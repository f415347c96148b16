using UnityEngine;

public class orbit : MonoBehaviour {
	public float rotationSpeed = 5.0f;
	
	void Start ()
	{
	
	}
	
	void Update()
	{
		// Dividing by timeScale keeps the spin rate in real time when the game is slowed; a
		// timeScale of zero gives a division by zero.
		this.transform.Rotate(0, rotationSpeed * Time.deltaTime / Time.timeScale, 0);
	}
}
