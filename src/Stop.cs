/*
 * Halts the Animator as soon as it enters this state.
 */
using UnityEngine;
using UnityEngine.Experimental.Director;

public class Stop : StateMachineBehaviour
{
	public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		animator.Stop();
	}
}
