/*
 * While launching is set, fires a dummy rocket at random intervals, starting from one random
 * nation's position and using a second, independently drawn nation's rocket base; a game-state
 * reset destroys every child object.
 */
using UnityEngine;

public class IntroRocketLauncher : Models.GameStatusListenerMonoBehaviour {
	public bool launching = false;
	private float timecounter;
	public LookUpTextureColor texlooker;
	public float randominterval = 3;
	public float waittime = 3;

	private void Awake () {
		// Listener setup is invoked by method name 0.1 seconds after Awake.
		Invoke("SetupGameStatusListener", 0.1f);
	}

	public override void HandleGameStateReset() {
		DestroyMyRockets();
	}

	private void Update() {
		if(launching) {
			timecounter -= Time.deltaTime;
			if(timecounter<=0.0f) {
				// With the default values of 3 and 3, the next launch comes 3 to 6 seconds later.
				timecounter = waittime+Random.value*randominterval;
				Vector3 startposition
					= Shell.Instance.Game.GetRandomNation().Position;
				RocketBase spawn
					= Shell.Instance.Game.GetRandomNation().GetRocketBase();
				spawn.FireDummyRocket(startposition, Mathf.FloorToInt(Random.value*3));
			}
		}
	}

	public void DestroyMyRockets() { foreach(Transform child in transform) if(child) Destroy(child.gameObject); }
}
