/*
 * Hides a train's marker inside this trigger. A per-train counter means overlapping triggers hide
 * it once, and it shows again only after the train leaves the last one.
 */
using UnityEngine;

public class HideTrainControl : MonoBehaviour {

	void OnTriggerEnter(Collider other)
	{
		Train t = other.GetComponent<Train>();
		if (t != null && t.controlIndicator != null)
		{
			if (t.hideTrainControlsInside == 0)
			{
				// In the first second of the level the marker is hidden at once, not faded.
				if (Time.timeSinceLevelLoad < 1)
				{
					t.controlIndicator.GetComponent<CanvasGroup>().alpha = 0;
				}
				else if (t.controlIndicator.attachedTo == t.gameObject)
				{
					t.controlIndicator.GetComponent<Fade>().fadeOut();
				}
			}
			t.hideTrainControlsInside++;
		}
	}

	void OnTriggerExit(Collider other)
	{
		Train t = other.GetComponent<Train>();
		if (t != null && t.controlIndicator != null)
		{
			t.hideTrainControlsInside--;
			if (t.hideTrainControlsInside < 0)
			{
				t.hideTrainControlsInside = 0;
			}
			if (t.hideTrainControlsInside == 0)
			{
				t.controlIndicator.GetComponent<Fade>().fadeIn();
			}
		}
	}
}
