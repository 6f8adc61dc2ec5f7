/*
 * Animator state behaviour whose state-entry callback does nothing.
 */
using UnityEngine;

public class GameEndStart : StateMachineBehaviour {

	override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {

	}
}
