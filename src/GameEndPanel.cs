/*
 * Win panel holding the level result controls. On Start it may reveal an ad button, which can be
 * pressed once and then calls the shouldShowAd callback set by its owner.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class GameEndPanel : MonoBehaviour {
	public Text levelName;
	public Button levelSelectButton;
	public Button nextLevelButton;

	public Button adButton;

	public Hat hat;
	public Text winningsText;

	public System.Action shouldShowAd;

	private Fade fade;

	// Use this for initialization
	void Start () {
		fade = GetComponent<Fade>();

		string activeScene = SceneManager.GetActiveScene().name;
		// Random.Range with ints excludes 10, so values 0 to 5 out of 0 to 9 show the button in 6
		// of 10 cases outside the excluded scenes.
		if (!activeScene.StartsWith("world 4-") && activeScene != "world 8-1" && Random.Range(0,10) < 6) {
			adButton.onClick.AddListener(showAd);
			adButton.gameObject.SetActive(true);
		}
	}

	public void animateOut() {
		fade.perform(0, true);
	}

	public void setWinnings (int winnings) {
		winningsText.text = "+" + winnings;
	}

	public void showAd() {
		Destroy(adButton.gameObject);
		// shouldShowAd must be assigned before the button is pressed.
		shouldShowAd();
	}
}
