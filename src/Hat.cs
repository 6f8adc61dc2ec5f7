using UnityEngine;

public class Hat : MonoBehaviour {
	public Pop[] hats;

	public void animateHat(int n) {
		hats[n - 1].perform();
	}
}
