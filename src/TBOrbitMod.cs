using UnityEngine;

/// <summary>
/// Camera helper on the main camera: Shake jolts the camera for a moment after an impact.
/// </summary>
public class TBOrbitMod : MonoBehaviour {
	public float shakeAmount = 0.5f;
	// Seconds of real time, so a slowed game does not stretch the shake.
	public float shakeDuration = 0.5f;

	private float shakeEnd;
	private Vector3 offset;
	private Vector3 shakenPosition;
	private bool shaking;

	public void Shake() {
		shakeEnd = Time.realtimeSinceStartup + shakeDuration;
	}

	void LateUpdate() {
		// The last offset is taken back unless another script has placed the camera since.
		if (shaking && (transform.position - shakenPosition).sqrMagnitude < 0.000001f) {
			transform.position = transform.position - offset;
		}
		shaking = false;
		float left = shakeEnd - Time.realtimeSinceStartup;
		if (left > 0f) {
			float strength = shakeAmount * left / shakeDuration;
			offset = new Vector3(Random.Range(-1f, 1f), Random.Range(-1f, 1f), Random.Range(-1f, 1f)) * strength;
			transform.position = transform.position + offset;
			shakenPosition = transform.position;
			shaking = true;
		}
	}
}
