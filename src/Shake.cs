/*
 * Bounces the object vertically and lets the motion die away over the set duration. It can start
 * on Start, on OnEnable or through perform(), with an optional delay.
 */
using UnityEngine;

public class Shake : MonoBehaviour
{
	private enum Trigger { None, Start, OnEnable }

	[SerializeField]
	private float intensity = 10f;

	[SerializeField]
	private float duration = 0.5f;

	[SerializeField]
	private Trigger trigger;
	
	[SerializeField]
	private float delay;

	private float? startTime;
	private Vector3 startPosition;
	private Transform transform;
	
	void Awake() {
		transform = GetComponent<Transform>();
		// Offsets are always measured from the position captured here, so repeated shakes do not
		// drift.
		startPosition = transform.localPosition;
	}

	void Start() {
		if (trigger == Trigger.Start) {
			perform(delay);
		}
	}
	
	void OnEnable() {
		if (trigger == Trigger.OnEnable) {
			perform(delay);
		}
	}

	void Update() {
		if (startTime is float) {
			updatePosition((float) startTime);
		}
	}

	private void updatePosition(float time) {
		float shift;
		
		time = Time.timeSinceLevelLoad - time;
		// Clamping away from zero keeps Log10 finite. During the delay, elapsed time is negative
		// and stays at this floor, which gives a shift of about 0.005 at the start.
		float p = Mathf.Clamp(time / duration, 0.00001f, 1);
		// The damping factor is 1 at p 0.1 and 0 at p 1, so the object settles back to
		// startPosition once the duration has passed.
		shift = Mathf.Sin(p * 100) * (1 - Mathf.Log10(p * 10));

		transform.localPosition = startPosition - new Vector3(0, shift * intensity);
	}
	
	public void perform(float delay = 0) {
		startTime = Time.timeSinceLevelLoad + delay;
		updatePosition((float) startTime);
	}
}
