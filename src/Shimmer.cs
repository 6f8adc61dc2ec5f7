/*
 * Makes a CanvasGroup flash at random. Each idle frame has a 1-in-100 chance, since
 * Random.Range(0, 100) yields 0 to 99, to start a one-second fade.
 */
using UnityEngine;

[RequireComponent(typeof(CanvasGroup))]
public sealed class Shimmer : MonoBehaviour
{
    CanvasGroup canvasGroup;
    float? startTime;

	// Use this for initialization
	void Awake()
	{
		canvasGroup = GetComponent<CanvasGroup>();
        canvasGroup.alpha = 0;
	}
	
	// Update is called once per frame
	void Update()
	{
        if (startTime != null) {
            var t = Time.timeSinceLevelLoad - startTime.Value;

            if (t > 1) {
                startTime = null;
                canvasGroup.alpha = 0;
            } else {
                // Alpha follows sin(t·π): 0 at the start, 1 at t = 0.5 and back to 0 at t = 1,
                // where the flash ends.
                canvasGroup.alpha = Mathf.Sin(t * Mathf.PI);
            }
        } else if (Random.Range(0, 100) == 1) {
            startTime = Time.timeSinceLevelLoad;
        }
	}
}
