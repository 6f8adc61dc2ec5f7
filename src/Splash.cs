/*
 * Spawns the splash effect as a child each time a collider enters the trigger, at that collider's
 * x and z with y set to 0.
 */
using UnityEngine;

public class Splash : MonoBehaviour
{
	[SerializeField] private GameObject splashEffect;

	void OnTriggerEnter(Collider other)
	{
		var clone = Instantiate(splashEffect) as GameObject;
		clone.transform.SetParent(transform, false);
		var position = other.transform.position;
		position.y = 0f;
		clone.transform.position = position;
		clone.transform.localScale = Vector3.one;
	}
}
