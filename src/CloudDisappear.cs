/*
 * Shrinks the object by 2% each frame for 180 frames, to about 2.6% of its size, then deactivates
 * it.
 */
using UnityEngine;
using System.Collections;

public class CloudDisappear : MonoBehaviour
{
	public void animate()
	{
		StartCoroutine (animationRoutine ());
	}

	private IEnumerator animationRoutine()
	{
		for (int i = 0; i < 180; i++)
		{
			
			transform.localScale = transform.localScale * 0.98f;
			yield return new WaitForEndOfFrame ();
		}

		gameObject.SetActive(false);
	}
}
