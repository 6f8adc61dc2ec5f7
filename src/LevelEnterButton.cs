/*
 * Shows itself by activating its GameObject, hides through the required Pop component, and gates
 * clicks through the Button's enabled flag.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Pop))]
public class LevelEnterButton : MonoBehaviour {

	private Pop pop;

	public Button button;
	public CanvasGroup canvasGroup;

	private void Start () {
		pop = GetComponent<Pop>();
	}

	public void animateIn () {
		this.gameObject.SetActive(true);
	}

	public void animateOut () {
		// pop is cached in Start, so a call before then looks it up directly.
		if (pop != null) {
			pop.perform(0);
		} else {
			GetComponent<Pop>().perform(0);
		}
	}

	public void setAvailable (bool available) {
		button.enabled = available;
	}

}
