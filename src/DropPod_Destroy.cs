using UnityEngine;

public class DropPod_Destroy : StateMachineBehaviour {

	// OnStateExit is called when a transition ends and the state machine finishes evaluating this state
	override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
		// Removes the whole animated object once its exit state finishes.
		Destroy(animator.gameObject);
	}
}
