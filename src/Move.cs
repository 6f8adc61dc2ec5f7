/*
 * Slides a UI element's anchored position along an ease-in-out curve. perform picks the start and
 * target and arms a start time, and Update interpolates until the end.
 */
using UnityEngine;

public class Move : MonoBehaviour {
	public Vector2 origin;
	public float duration = 0.5f;
	public Transform targetTransform;
	private AnimationCurve curve = AnimationCurve.EaseInOut(0, 0, 1, 1);
	private RectTransform rectTransform;
	private Vector2 restPosition, from, to;
	private float? startTime;

	void Awake () {
		rectTransform = GetComponent<RectTransform>();
		restPosition = rectTransform.anchoredPosition;
	}

	void Update () {
		if (startTime == null) {
			return;
		}
		// Until the delay has passed, t clamps to 0 and holds the start point. With a duration of
		// 0.5, a quarter second in gives a t of 0.5.
		float t = Mathf.Clamp01((Time.timeSinceLevelLoad - startTime.Value) / duration);
		rectTransform.anchoredPosition = Vector2.Lerp(from, to, curve.Evaluate(t));
		if (t >= 1) {
			startTime = null;
		}
	}

	public void perform(float delay, bool inverse) {
		from = rectTransform.anchoredPosition;
		if (inverse) {
			to = origin;
		} else {
			// Without targetTransform, the element returns to the position recorded in Awake.
			to = targetTransform != null ? targetTransform.GetComponent<RectTransform>().anchoredPosition : restPosition;
		}
		startTime = Time.timeSinceLevelLoad + delay;
	}
}
