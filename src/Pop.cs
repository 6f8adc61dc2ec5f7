/*
 * Scales an object in from zero with an overshoot to 1.15 at 70% of the time, or out to zero when
 * inverse. perform activates the object, arms the timer and applies the first scale at once.
 * Update continues until the end, where an inverse pop deactivates the object.
 */
using UnityEngine;

public class Pop : MonoBehaviour {
	public float duration = 0.4f;
	private AnimationCurve curve = new AnimationCurve(new Keyframe(0, 0), new Keyframe(0.7f, 1.15f), new Keyframe(1, 1));
	private Vector3 restScale;
	private float? startTime;
	private bool inverse;

	void Awake () {
		restScale = transform.localScale;
	}

	void Update () {
		if (startTime != null) {
			updateScale();
		}
	}

	private void updateScale () {
		// During a delay the elapsed time clamps to 0, holding the start scale.
		float t = Mathf.Clamp01((Time.timeSinceLevelLoad - startTime.Value) / duration);
		transform.localScale = restScale * curve.Evaluate(inverse ? 1 - t : t);
		if (t >= 1) {
			startTime = null;
			// The final scale is set exactly, rather than left at the last curve sample.
			transform.localScale = inverse ? Vector3.zero : restScale;
			if (inverse) {
				gameObject.SetActive(false);
			}
		}
	}

	public void perform(float delay = 0, bool inverse = false) {
		gameObject.SetActive(true);
		this.inverse = inverse;
		startTime = Time.timeSinceLevelLoad + delay;
		updateScale();
	}
}
