/*
 * Saves a screenshot when space is pressed or tmp is set from the Inspector. Before capturing, it
 * turns off anti-aliasing and sets shadows to very high.
 */
using UnityEngine;
using System.Collections;

public class Screenshot : MonoBehaviour {

	public bool tmp = false;

	void Update ()
	{
		if (Input.GetKeyDown("space") || tmp) {
			// Clearing the flag keeps a single request from starting a capture on every frame.
			tmp = false;
			StartCoroutine(screenshot());
		}
	}
	
	IEnumerator screenshot ()
	{
		QualitySettings.antiAliasing = 0;
		QualitySettings.shadowResolution = ShadowResolution.VeryHigh;
		yield return new WaitForEndOfFrame();
		// A size factor of 6 writes the image at six times the screen resolution.
		Application.CaptureScreenshot("lol.png", 6);
	}
}
