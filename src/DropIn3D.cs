using UnityEngine;

public class DropIn3D : MonoBehaviour {
	public float height = 10;
	public float duration = 0.6f;
	private AnimationCurve curve = AnimationCurve.EaseInOut(0, 0, 1, 1);
	private Vector3 restPosition, from, to;
	private float? startTime;

	void Awake () {
		restPosition = transform.localPosition;
	}

	void Update () {
		if (startTime == null) {
			return;
		}
		float t = Mathf.Clamp01((Time.timeSinceLevelLoad - startTime.Value) / duration);
		transform.localPosition = Vector3.Lerp(from, to, curve.Evaluate(t));
		if (t >= 1) {
			startTime = null;
		}
	}

	public void perform(float delay, bool inverse) {
		Vector3 above = restPosition + Vector3.up * height;
		from = inverse ? transform.localPosition : above;
		to = inverse ? above : restPosition;
		startTime = Time.timeSinceLevelLoad + delay;
		transform.localPosition = from;
	}
}
