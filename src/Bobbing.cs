using UnityEngine;

public class Bobbing : MonoBehaviour {
	public float angle = 8;
	public float duration = 0.6f;

	float direction;
	float? time;

	public void StartBob (float direction) {
		this.direction = direction;
		time = 0;
	}

	void Update () {
		if (time == null) {
			return;
		}
		time += Time.deltaTime;
		float t = Mathf.Min(time.Value / duration, 1);
		// Three half swings whose size falls to 0 at the end.
		var euler = transform.localEulerAngles;
		euler.z = direction * angle * (1 - t) * Mathf.Sin(t * Mathf.PI * 3);
		transform.localEulerAngles = euler;
		if (t >= 1) {
			time = null;
		}
	}
}
