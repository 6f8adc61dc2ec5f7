/*
 * animate records the start time and turns on the exhausts. Each frame the object's height is then
 * set to initialY plus curve(t) times amount, with t going from 0 to 1 over duration seconds. At
 * the end it stops shaking, hides the exhausts and itself, and raises onFinishedLaunch.
 * startShaking adds random jitter of up to ±shake on each axis, every frame.
 */
using UnityEngine;
using UnityEngine.Events;

public class RocketLiftoff : MonoBehaviour {

	private float? startTime;
	private float initialY;

	[SerializeField]
	private AnimationCurve curve;
	[SerializeField]
	private float duration = 10;
	[SerializeField]
	private float amount;
	[SerializeField]
	private float shake;
	[SerializeField]
	private GameObject exhausts;

	private bool shaking;

	public UnityEvent onFinishedLaunch = new UnityEvent();

	public void animate()
	{
		startTime = Time.timeSinceLevelLoad;
		exhausts.SetActive(true);
	}

	// Use this for initialization
	void Start ()
	{
		initialY = transform.localPosition.y;
	}

	public void startShaking(float amount)
	{
		shaking = true;
		shake = amount;
	}
	
	// Update is called once per frame
	void Update ()
	{
		if (startTime != null)
		{
			updateAnimation();
		} else if (shaking) {
			// Resetting to the origin stops each frame's jitter from adding onto the last one and
			// drifting away.
			transform.localPosition = Vector3.zero;
		}

		if (shaking) {
			transform.localPosition += new Vector3(
				Random.Range(-shake, shake),
				Random.Range(-shake, shake),
				Random.Range(-shake, shake)
			);
		}
	}

	private void updateAnimation()
	{
		if (startTime == null)
		{
			return;
		}

		float start = (float)startTime;

		if (start + duration < Time.timeSinceLevelLoad)
		{
			startTime = null;
			shaking = false;
			exhausts.SetActive(false);
			gameObject.SetActive(false);
			onFinishedLaunch.Invoke();
			return;
		}

		float diff = (float)((Time.timeSinceLevelLoad - start) / duration);

		// For example, with amount 50 and a curve value of 0.5 halfway through, the object sits 25
		// units above initialY.
		float value = curve.Evaluate(diff) * amount + initialY;

		transform.localPosition = new Vector3(0, value, 0);
	}
}
