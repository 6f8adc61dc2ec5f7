/*
 * Shows a percentage as text and as a bar fill: 40 gives "40%" and 0.4.
 */
using UnityEngine;
using UnityEngine.UI;

public class ProgressIndicator : MonoBehaviour {
	public Text label;
	public Progress bar;

	public void setFilled(int percent) {
		label.text = percent + "%";
		bar.filled = percent / 100f;
	}
}
