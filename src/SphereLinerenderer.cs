using UnityEngine;

/// <summary>
/// Draws a closed circle of the given radius around this object with its LineRenderer, in the
/// plane facing the object's forward axis.
/// </summary>
public class SphereLinerenderer : MonoBehaviour {
	public float radius = 4f;
	public int segments = 30;

	void OnEnable() {
		LineRenderer line = GetComponent<LineRenderer>();
		if (!line) {
			return;
		}
		line.SetVertexCount(segments + 1);
		for (int i = 0; i <= segments; i++) {
			float angle = 2f * Mathf.PI * i / segments;
			line.SetPosition(i, transform.TransformPoint(new Vector3(radius * Mathf.Cos(angle), radius * Mathf.Sin(angle), 0f)));
		}
	}
}
