/*
 * Advances the particle system by initialSteps seconds before playing, so the effect appears
 * already in progress; -1 picks a random 0 to 9999.
 */
using UnityEngine;

public class Presimulate : MonoBehaviour
{
	public int initialSteps;

	void Start() {
		if (initialSteps == -1) {
			initialSteps = Random.Range(0, 10000);
		}
	
		GetComponent<ParticleSystem>().Simulate(initialSteps);
		GetComponent<ParticleSystem>().Play();
	}
}
