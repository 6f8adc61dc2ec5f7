/*
 * Hides its own renderer at start and emits twenty star particles on request.
 */
using UnityEngine;

public class LevelSelectCube : MonoBehaviour {

	[SerializeField] private ParticleSystem stars;

	private void Start () {
		GetComponent<Renderer>().enabled = false;
	}

	public void starBurst () {
		stars.Emit(20);
	}

}
