/*
 * Shows an integer in its Text, either at once or counted over a set time while an optional sound
 * plays. setValue ends any count and stops that sound.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Text))]
public class NumberLabel : MonoBehaviour {
	public AudioSource countingSound;
	private int shown, from, to;
	private float startTime, seconds;
	private bool counting;

	void Update () {
		if (!counting) {
			return;
		}
		float t = (Time.timeSinceLevelLoad - startTime) / seconds;
		if (t >= 1) {
			setValue(to);
		} else {
			// The count truncates toward zero: counting 0 to 100 over 2 s shows 25 at 0.5 s. The
			// exact final value is set once t reaches 1.
			show(from + (int)((to - from) * t));
		}
	}

	public void setValue(int n) {
		if (counting && countingSound != null) {
			countingSound.Stop();
		}
		counting = false;
		show(n);
	}

	public void setValueAnimated(int n, float seconds) {
		from = shown;
		to = n;
		this.seconds = seconds;
		startTime = Time.timeSinceLevelLoad;
		counting = true;
		if (countingSound != null && !countingSound.isPlaying) {
			countingSound.Play();
		}
	}

	private void show(int n) {
		shown = n;
		GetComponent<Text>().text = n.ToString();
	}
}
