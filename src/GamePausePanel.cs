/*
 * Pause menu with restart, level select and continue buttons; SetInactive fades it out through the
 * Fade on the same object.
 */
using UnityEngine;
using UnityEngine.UI;

public class GamePausePanel : MonoBehaviour {
	public Text levelName;
	public Button restartButton;
	public Button levelSelectButton;
	public Button continueButton;

	private Fade fade;

	// Use this for initialization
	void Start () {
		// fade is looked up in Start, so SetInactive only works after the panel has been active
		// once.
		fade = GetComponent<Fade>();
	}

	public void SetInactive() {
		fade.perform(0, true);
	}
}
