/*
 * Keeps a UI element over a world object by converting the object's position to screen pixels each
 * LateUpdate and dividing by the parent canvas scale factor, e.g. pixel x 800 at scale 2 gives
 * 400.
 */
using UnityEngine;

public class FloatingUI : MonoBehaviour {
	public GameObject attachedTo;

	// Update is called once per frame
	void LateUpdate () {
		if (attachedTo != null) {
			Vector3 screenPoint = Camera.main.WorldToScreenPoint(attachedTo.transform.position);
			float scaleFactor = GetComponentInParent<Canvas>().scaleFactor;
			GetComponent<RectTransform>().anchoredPosition = screenPoint / scaleFactor;
		}
	}

	public void attachTo (GameObject target) {
		attachedTo = target;
	}
}
