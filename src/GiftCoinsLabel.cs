/*
 * Counts a NumberLabel up toward countTo over two seconds along countCurve each time the object is
 * enabled, then shows the exact target and enlarges the font.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(NumberLabel))]
public class GiftCoinsLabel : MonoBehaviour {
	private NumberLabel label;
	[SerializeField]
	private AnimationCurve countCurve;

	public int countFrom;
	public int countTo = 10000;

	private float? startTime;
	private int fontSize;

	// Use this for initialization
	void Start () {
		label = GetComponent<NumberLabel>();
		// The base size is captured once, so every finished count sets it to the original plus 20
		// rather than growing further.
		fontSize = GetComponent<Text>().fontSize;
	}

	void OnEnable() {
		// Every enable restarts the count.
		startTime = Time.timeSinceLevelLoad;
	}
	
	// Update is called once per frame
	void Update () {
		if (startTime == null) {
			return;
		}
		float elapsedTime = Time.timeSinceLevelLoad - startTime.Value;
		if (elapsedTime > 2) {
			label.setValue(countTo);
			// The font ends 20 larger than it started.
			GetComponent<Text>().fontSize = fontSize + 20;
			startTime = null;
			return;
		}
		// The curve is sampled at elapsed/2; if it returns 0.5 at one second, the default target
		// of 10000 shows 5000.
		float skew = countCurve.Evaluate(elapsedTime / 2f);
		float value = skew * countTo;
		label.setValue((int)value);
	}
}
