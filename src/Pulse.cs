/*
 * Makes the object swell and shrink without end, once a start is triggered from Start, OnEnable or
 * a direct start() call. Each frame, Update recomputes the scale from the time elapsed since
 * start.
 */
using UnityEngine;

[RequireComponent(typeof(Transform))]
public class Pulse : MonoBehaviour
{
	private enum Trigger { None, Start, OnEnable }

	[SerializeField]
	private float amount = 0.1f;
	
	[SerializeField]
	private Trigger trigger;

	private float? startTime;
	private Transform transform;
	
	void Awake() {
		transform = GetComponent<Transform>();
	}

	void Start() {
		if (trigger == Trigger.Start) {
			start();
		}
	}
	
	void OnEnable() {
		if (trigger == Trigger.OnEnable) {
			start();
		}
	}

	void Update() {
		if (startTime is float) {
			updateScale((float) startTime);
		}
	}
	
	private void updateScale(float time) {
		// The sine of twice the elapsed time repeats every pi seconds, and this maps it to 0..1.
		// With amount 0.1 the scale swings between 1.0 and 1.1, and it begins at 1.05.
		float value = Mathf.Sin((Time.timeSinceLevelLoad - time) * 2) / 2 + 0.5f;
		
		transform.localScale = Vector3.one * (value * amount + 1);
	}
		
	public void start() {
		startTime = Time.timeSinceLevelLoad;
		updateScale((float) startTime);
	}
	
	public void stop() {
	
	}
}
