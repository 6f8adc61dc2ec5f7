/*
 * Destroys the animated object as soon as the Animator enters this state.
 */
using UnityEngine;

public class Remove : StateMachineBehaviour
{
	public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		Destroy(animator.gameObject);
	}
}
