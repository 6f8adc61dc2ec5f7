/*
 * Grows the object from startScale past overScale, then settles it at targetScale, and disables
 * itself when done. With the defaults, at 0.6 s the second stage is halfway done (0.1 of 0.2 s),
 * giving 0.55.
 */
using UnityEngine;

public class SpawnResizer : MonoBehaviour
{
	public Vector3 startScale = new Vector3(0, 0, 0);
	public Vector3 overScale = new Vector3(0.6f, 0.6f, 0.6f);
	public Vector3 targetScale = new Vector3(0.5f, 0.5f, 0.5f);
	
	public float startToOver = 0.5f;
	public float overToTarget = 0.2f;

	public AudioSource soundEffect;
	
	private float progress;
	
	// Use this for initialization
	void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update ()
	{
		progress += Time.deltaTime;
		if (progress < startToOver) {
			transform.localScale = Vector3.Lerp(startScale, overScale, progress / startToOver);
		} else if (progress < startToOver + overToTarget) {
			var p = progress - startToOver;
			transform.localScale = Vector3.Lerp(overScale, targetScale, p / overToTarget);
		} else {
			transform.localScale = targetScale;
			// Disabling the component stops Update, so the final scale is no longer rewritten
			// every frame.
			enabled = false;
		}
	}
}
