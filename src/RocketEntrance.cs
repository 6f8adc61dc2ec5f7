/*
 * After close is called, turns the object from the Euler angles it had when enabled to
 * rotationVector over duration seconds, then snaps to the target and stops.
 */
using UnityEngine;


public class RocketEntrance : MonoBehaviour
{
	[SerializeField]
	private float duration = 0.3f;
	[SerializeField]
	private float? startTime;
	
	[SerializeField]
	private Vector3 rotationVector;

	private Vector3 startPosition;

	void OnEnable()
	{
		startPosition = transform.localEulerAngles;
	}

	public void close()
	{
		startTime = Time.timeSinceLevelLoad;
	}

	void Update()
	{
		if (startTime==null)
		{
			return;
		}

		// The nullable startTime makes this a float?, so it is cast back.
		float c = (float)((Time.timeSinceLevelLoad - startTime) / duration);

		if (c >= 1)
		{
			startTime = null;
			transform.localEulerAngles = rotationVector;
			return;
		}

		transform.localEulerAngles = Vector3.Lerp(startPosition, rotationVector, c);
	}
}
