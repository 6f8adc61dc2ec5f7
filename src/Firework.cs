using UnityEngine;

public class Firework : MonoBehaviour {

	private float startTime;

	// Use this for initialization
	void Start () {
		startTime = Time.timeSinceLevelLoad;
	}
	
	// Update is called once per frame
	void Update () {
		// Rises 4 units per second and removes itself after 5 seconds.
		transform.localPosition += Vector3.up * Time.deltaTime * 4;

		if (Time.timeSinceLevelLoad > startTime + 5) {
			Destroy(gameObject);
		}
	}
}
