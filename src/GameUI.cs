/*
 * Central game UI that shows the intro, pause, win and lose panels and wires their buttons to the
 * tryAgain, nextLevel and levelSelect actions set by its owner. Setting LevelInfo pushes the
 * passenger target, time limit and localized level name into the menu and panels. The win screen
 * animates hats for the rating and folds earned coins into the total after three seconds.
 * animateOut fades whichever panels are active, hides the menus and plays the camera rig's drop in
 * reverse.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System.Collections;

public class GameUI : MonoBehaviour {
	public GameEndPanel gameEndPanel;
	public GameIntroPanel gameIntroPanel;
	public GameFailPanel gameFailPanel;
	public GamePausePanel pausePanel;
	public GameMenu gameMenu;
	public GameObject pauseButton;
	public GameStatsMenu statsMenu;

	public AudioSource crashAudio;
	public AudioSource music;

	public UnityAction tryAgainAction;
	public UnityAction nextLevelAction;
	public UnityAction levelSelectAction;

	private LevelInfoData levelInfo;
	public LevelInfoData LevelInfo {
		get {
			return levelInfo;
		}
		set {
			levelInfo = value;

			gameMenu.PassengerTarget = levelInfo.passengerTarget;
			// Elapsed time starts at 0 for a newly set level.
			gameMenu.setTime(levelInfo.timeLimit, 0);

			string levelName = Data.data().localizedString(levelInfo.levelId.sceneName() + " title");
			pausePanel.levelName.text = levelName;
			gameIntroPanel.levelName.text = levelName;

		}
	}

	[SerializeField]
	private bool showIntro = true; /* keep it around so we can disable it for screenshots in the editor*/

	public void tryAgain() {
		tryAgainAction();
	}
	
	// Use this for initialization
	void Start () {
		gameEndPanel.gameObject.SetActive(false);
		gameIntroPanel.gameObject.SetActive(showIntro);
		pausePanel.gameObject.SetActive(false);
	}

	void OnApplicationPause(bool paused) {
		Debug.Log("OnApplicationPause");
		// Losing focus within the first second of a level does not pause it.
		if (paused && Time.timeSinceLevelLoad > 1) {
			pause();
		}
	}
	
	public void gameEnd(bool win) {
		pauseButton.SetActive(false);
		music.GetComponent<MusicPlayer>().didEnd(win);
	}

	public void showLoseScreen (bool timeout) {
		gameFailPanel.gameUI = this;
		gameFailPanel.gameObject.SetActive(true);

		// Listeners are added on each call, so this is meant to run once per panel.
		gameFailPanel.tryAgainButton.onClick.AddListener(tryAgainAction);
		gameFailPanel.levelSelectButton.onClick.AddListener(levelSelectAction);

		gameFailPanel.timesUp.gameObject.SetActive(timeout);

		LevelControl lc = LevelControl.levelControl();
	}

	public void showWinScreen (Rating rating) {
		gameEndPanel.gameObject.SetActive(true);
		// The rating's integer value is the number of hats shown.
		StartCoroutine(animateHats((int)rating));

		gameEndPanel.levelSelectButton.onClick.AddListener(levelSelectAction);
		gameEndPanel.nextLevelButton.onClick.AddListener(nextLevelAction);

		Move winnings = this.gameMenu.moveStats;
		// Lifts the winnings label 65 units and plays its Move reversed over one second.
		winnings.origin += new Vector2(0, 65f);
		winnings.duration = 1f;
		winnings.perform(0, true);
		winnings.targetTransform = null;

		// Three seconds later, earned coins are added to the shown total and the earned label
		// drops to 0.
		Dispatch.after(this, 3f, () => {
			gameMenu.setCoins(gameMenu.coins + gameMenu.earnedCoins);
			gameMenu.setEarnedCoins(0);
		});
	}

	private IEnumerator animateHats (int hats) {
		// With rating 2: after 1.5 s hat 1 appears and the red clock pops, then 0.5 s later hat 2
		// appears with the yellow clock.
		yield return new WaitForSeconds(1.5f);
		if (hats > 0) {
			gameEndPanel.hat.animateHat(1);
			gameMenu.countdown.redClock.GetComponent<Pop>().perform();
			yield return new WaitForSeconds(0.5f);
		} 
		if (hats > 1) {
			gameEndPanel.hat.animateHat(2);
			gameMenu.countdown.yellowClock.GetComponent<Pop>().perform();
			yield return new WaitForSeconds(0.5f);
		} 
		if (hats > 2) {
			gameEndPanel.hat.animateHat(3);
			gameMenu.countdown.greenClock.GetComponent<Pop>().perform();
			yield return new WaitForSeconds(0.5f);
		}
	}

	public void pause () {
		// Pausing is refused after game over or while the intro panel is visible.
		if (LevelControl.levelControl().gameOver || gameIntroPanel.gameObject.activeSelf) {
			return;
		}
		LevelControl.levelControl().paused = true;
		pausePanel.gameObject.SetActive(true);
		// Listeners are cleared first so repeated pauses don't stack handlers on the same buttons.
		pausePanel.restartButton.onClick.RemoveAllListeners();
		pausePanel.levelSelectButton.onClick.RemoveAllListeners();
		pausePanel.continueButton.onClick.RemoveAllListeners();

		pausePanel.restartButton.onClick.AddListener(tryAgainAction);
		pausePanel.levelSelectButton.onClick.AddListener(levelSelectAction);
		pausePanel.continueButton.onClick.AddListener(resumeFromPause);
	}

	public void resumeFromPause () {
		LevelControl.levelControl().paused = false;
		// WinButton calls this without a pause; a never-shown panel has no Fade yet.
		if (pausePanel.gameObject.activeSelf) {
			pausePanel.SetInactive();
		}
	}

	public void animateOut () {
		if (pausePanel.gameObject.activeSelf) {
			pausePanel.SetInactive();
		}

		if (gameEndPanel.gameObject.activeSelf) {
			gameEndPanel.animateOut();
		}

		if (gameFailPanel.gameObject.activeSelf) {
			gameFailPanel.animateOut();
		}

		gameMenu.hide();
		statsMenu.hide();
 		// The main camera's parent must carry a DropIn3D, played in reverse here.
 		Camera.main.transform.parent.GetComponent<DropIn3D>().perform(0, true);
	}
}
