/*
 * Destroys its game object after deadtime seconds through a scheduled Invoke. With resetListener
 * set, it also listens for game-state resets and then destroys at once, cancelling the pending
 * call first so DestroyMe does not run twice.
 */
using UnityEngine;
using Models;

public class DestroyTimed: GameStatusListenerMonoBehaviour {
	public bool lookatcore = false;
	public bool resetListener = false;
	public float deadtime = 10f;
	private void Start(){
		if (resetListener) {
			SetupGameStatusListener();
		}

		if (this.lookatcore)
		{
			Vector3 core = Vector3.zero;
			this.transform.LookAt(core, Vector3.up);
			this.transform.Rotate(new Vector3(-90, 0, 0));
			this.transform.Rotate(new Vector3(0 , -90 , 0));
		}
		Invoke ("DestroyMe", deadtime);
	}
	
	private void DestroyMe() {
		if (resetListener) {
			TearDownGameStatusListener();
		}
		Object.Destroy(this.gameObject);
	}
	
	public override void HandleGameStateReset(){
		this.CancelInvoke("DestroyMe");
		this.DestroyMe();
	}
}
