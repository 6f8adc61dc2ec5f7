/*
 * Contract for objects that respond to an interaction at a world-space point.
 */
using UnityEngine;

public interface Interactable
{
	void interact(Vector3 point);
}
