/*
 * Measures the frame rate in 10-frame samples after the first second and lowers quality in stages
 * when slow samples dominate. The first stage caps the rate at 30, the next turns off
 * anti-aliasing, and the last lowers the shadow resolution.
 */
using System;
using UnityEngine;

public class QualityAdjuster : MonoBehaviour
{
	int frameCounter;
	float timeAccumulator;
	int targetFPS = 60;
	
	int justFine;
	int tooLow;

	void Awake() {
		GC.Collect();
	}
	
	void Start() {
		
	}

	void Update() {
		if (Time.timeSinceLevelLoad > 1) {
			frameCounter += 1;
			timeAccumulator += Time.deltaTime;
			if (frameCounter == 10) {
				// For example, 10 frames in 0.2 s give 50 fps, which is below 59 and counts as too
				// low.
				int fps = (int) (frameCounter / timeAccumulator);
				if (fps < targetFPS - 1) {
					tooLow += 1;
				} else {
					justFine += 1;
				}
				
				// More than 10 slow samples that also outnumber good ones trigger one downgrade,
				// and the counts then restart.
				if (tooLow > 10 && tooLow > justFine) {
					if (Application.targetFrameRate > 30) {
						Application.targetFrameRate = 30;
						tooLow = 0;
						justFine = 0;
						targetFPS = 30;
					} else if (QualitySettings.antiAliasing > 0) {
						QualitySettings.antiAliasing = 0;
						tooLow = 0;
						justFine = 0;
					} else {
						QualitySettings.shadowResolution = ShadowResolution.Low;
						// A target of 0 means no sample can count as too low, so no further
						// downgrades happen.
						targetFPS = 0;
					}
				}
				
				frameCounter = 0;
				timeAccumulator = 0;
			}
		}
	}
	
	void lowerResolution()
	{
		var r = Screen.currentResolution;
		Screen.SetResolution(r.width / 2, r.height / 2, fullscreen: true);
	}
}
