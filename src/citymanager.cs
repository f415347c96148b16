/*
 * Greys out and flags as destroyed every city within hitRadius of a rocket impact, and undoes that
 * when the game state resets. Sprite colours are captured on the first hit so the reset can
 * restore them, and listening to game status starts in Start and ends in OnDestroy.
 */
using Models;
using UnityEngine;

/// <summary>
/// Marks the cities within reach of an impact as destroyed; a game reset rebuilds them.
/// </summary>
public class citymanager : GameStatusListenerMonoBehaviour {
	public city[] cities;
	// The blast radius of a rocket (Rocket.explosionradius).
	public float hitRadius = 4f;
	public Color destroyedColor = new Color(0.2f, 0.2f, 0.2f, 1f);

	/// <summary>
	/// Index for index with cities; stays null until the first hit, so a reset before any hit
	/// changes nothing.
	/// </summary>
	private Color[] originalColors;

	void Start() {
		SetupGameStatusListener();
	}

	void OnDestroy() {
		if (gm != null) {
			TearDownGameStatusListener();
		}
	}

	public void RegisterRocketHit(Vector3 position) {
		if (cities == null) {
			return;
		}
		StoreColors();
		foreach (city c in cities) {
			// Distance is measured in 3D and is inclusive: with the default radius of 4, a city
			// exactly 4 units away is hit, and cities already destroyed are skipped.
			if (c && !c.destroyed && (c.transform.position - position).magnitude <= hitRadius) {
				c.destroyed = true;
				if (c.citysprite) {
					c.citysprite.color = destroyedColor;
				}
			}
		}
	}

	public override void HandleGameStateReset() {
		if (cities == null || originalColors == null) {
			return;
		}
		for (int i = 0; i < cities.Length; i++) {
			if (cities[i]) {
				cities[i].destroyed = false;
				if (cities[i].citysprite) {
					cities[i].citysprite.color = originalColors[i];
				}
			}
		}
	}

	private void StoreColors() {
		if (originalColors != null) {
			return;
		}
		originalColors = new Color[cities.Length];
		for (int i = 0; i < cities.Length; i++) {
			if (cities[i] && cities[i].citysprite) {
				originalColors[i] = cities[i].citysprite.color;
			}
		}
	}
}
