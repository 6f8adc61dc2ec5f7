/*
 * Sets the parent signal's dontTrigger while a train is inside this trigger zone, which stops the
 * signal from starting to flash.
 */
using UnityEngine;

public class SignalLookout : MonoBehaviour
{
	public Signal parent;
	
	void OnTriggerEnter(Collider other)
	{
		if (other.GetComponent<Train>() != null) {
			parent.dontTrigger = true;
		}
	}
	
	void OnTriggerExit(Collider other)
	{
		if (other.GetComponent<Train>() != null) {
			parent.dontTrigger = false;
		}
	}
}
