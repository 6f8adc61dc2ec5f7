/*
 * Spins its transform around one local axis by a per-frame angle and enlarges it while it spins
 * fast. startSpinning opens a two-second burst in which the speed is the curve value times 50,
 * never below sleepVelocity, which is also the idle speed. Scale follows velocity between 1 and 2
 * times the size captured at Start.
 */
using UnityEngine;

public class FastSpin : MonoBehaviour {
	private enum Axis { x, y, z}

	[SerializeField]
	private AnimationCurve curve;
	[SerializeField]
	private float sleepVelocity;
	[SerializeField]
	private Axis axis;

	private float duration = 2;
	private float speed = 50;

	private float? spinStartTime;

	private Vector3 initialScale;
	[SerializeField]
	private float scaleMultiplier = 0.01f;

	// Use this for initialization
	void Start () {
		initialScale = transform.localScale;
	}

	public void startSpinning () {
		spinStartTime = Time.timeSinceLevelLoad;
	}

	// Update is called once per frame
	void Update () {
		float velocity = currentVelocity();
		// The angle is added once per frame and is not scaled by deltaTime.
		transform.localEulerAngles += new Vector3(axis == Axis.x ? velocity : 0, axis == Axis.y ? velocity : 0, axis == Axis.z ? velocity : 0);
		// Velocity 150 with multiplier 0.01 gives 1.5 times the initial scale; any velocity under
		// 100 keeps the original size.
		transform.localScale = initialScale * Mathf.Clamp(scaleMultiplier * velocity, 1, 2); 
	}

	private float currentVelocity () {
		if (spinStartTime == null) {
			return sleepVelocity;
		}

		float startTime = spinStartTime.Value;
		if (startTime + duration < Time.timeSinceLevelLoad) {
			return sleepVelocity;
		}
		float skew = (Time.timeSinceLevelLoad - startTime) / duration;
		skew = Mathf.Clamp(skew, 0 ,1);

		float velocity = curve.Evaluate(skew) * speed;

		return Mathf.Max(velocity, sleepVelocity);
	}
}
