/*
 * Each frame, moves the bar's x scale 0.02 toward filled, so going from 0 to 0.5 takes 25 frames.
 */
using UnityEngine;

public class Progress : MonoBehaviour
{
	public float filled;
	
	private float fillSpeed = 0.02f;

	void Update() {
		float progress = GetComponent<RectTransform>().localScale.x;
		// When the remaining gap is under one step, the scale snaps to the target so it does not
		// overshoot.
		if (Mathf.Abs(filled - progress) < fillSpeed) {
			progress = filled;
		} else if (filled < progress) {
			progress -= fillSpeed;
		} else {
			progress += fillSpeed;
		}
		
		GetComponent<RectTransform>().localScale = new Vector3(progress, 1, 1);
	}
}
