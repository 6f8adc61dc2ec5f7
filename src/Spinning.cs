using UnityEngine;

/// <summary>
/// Rotates about Z by speed degrees every frame, so the spin rate depends on frame rate.
/// </summary>
public class Spinning : MonoBehaviour 
{
	[SerializeField] private float speed = 0.1f;

	// Update is called once per frame
	void Update () 
	{
		transform.Rotate(new Vector3(0, 0, speed));
	}
}
