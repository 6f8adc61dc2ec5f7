using UnityEngine;
using UnityEngine.UI;

public class ClockParent : MonoBehaviour {
	public Clock greenClock, yellowClock, redClock;
	private float _timeElapsed;

	public float timeElapsed {
		get { return _timeElapsed; }
		set {
			_timeElapsed = value;
			foreach (Clock clock in new[] { greenClock, yellowClock, redClock }) {
				// Full before its start, empty after its end.
				clock.GetComponent<Image>().fillAmount = 1 - Mathf.InverseLerp(clock.start, clock.end, value);
			}
		}
	}
}
