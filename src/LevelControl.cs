/*
 * Runs one level's round. Start parses the world and level numbers from the active scene name,
 * hands level data and scene-loading callbacks to GameUI, and fills the intro texts. Update then
 * advances the clock, once the first train has started, until time runs out. Trains report starts,
 * deliveries and crashes through the static accessor. The private end guard makes the first win,
 * timeout or crash the only one that shows a result screen.
 */
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.SceneManagement;

public class LevelControl : MonoBehaviour {
	public GameUI gameUI;
	public int passengerTarget = 10;
	public int timeLimit = 60;

	[HideInInspector] public bool paused;
	[HideInInspector] public bool gameOver;

	static LevelControl instance;
	bool clockRunning;
	float elapsed;
	int passengers;
	int earnedCoins;

	/// <summary>
	/// Falls back to a scene search while nothing is cached, so callers such as trains can reach it
	/// before this object's Start has run.
	/// </summary>
	public static LevelControl levelControl () {
		if (instance == null) {
			instance = FindObjectOfType<LevelControl>();
		}
		return instance;
	}

	void Start () {
		instance = this;
		var data = Data.data();
		var scene = SceneManager.GetActiveScene().name;
		// The scene name must be "world W-L", the form LevelId.sceneName builds: "world 2-5"
		// splits into "world", "2" and "5", giving world 2, level 5.
		var parts = scene.Split(' ', '-');
		var levelId = new LevelId(int.Parse(parts[1]), int.Parse(parts[2]));
		gameUI.LevelInfo = new LevelInfoData {
			levelId = levelId,
			passengerTarget = passengerTarget,
			timeLimit = timeLimit
		};
		// Reloads the same scene by the name captured at Start.
		gameUI.tryAgainAction = () => SceneManager.LoadScene(scene);
		gameUI.levelSelectAction = () => SceneManager.LoadScene("Level select");
		gameUI.nextLevelAction = () => {
			// The next level is looked up when the button is pressed; with none, play returns to
			// level select.
			var next = data.worldController.nextLevel(data.worldController.levelForId(levelId));
			SceneManager.LoadScene(next != null ? next.levelId.sceneName() : "Level select");
		};
		gameUI.gameEndPanel.shouldShowAd = () => Advertisement.Show();
		gameUI.gameMenu.onPause(gameUI.pause);
		gameUI.gameMenu.setCoins(data.loadCoins(), false);
		gameUI.gameIntroPanel.passengerCount.text = string.Format(data.localizedString("intro passengers"), passengerTarget);
		gameUI.gameIntroPanel.timeAvailable.text = string.Format(data.localizedString("intro time"), timeLimit);
	}

	void Update () {
		if (!clockRunning || paused || gameOver) {
			return;
		}
		// Clamping holds elapsed at exactly timeLimit so the clock never overruns. For example, a
		// limit of 60 with 59.99 elapsed plus 0.02 gives 60, and the loss follows.
		elapsed = Mathf.Min(elapsed + Time.deltaTime, timeLimit);
		gameUI.gameMenu.setTime(timeLimit, elapsed);
		// Later frames never reach here, because end() sets gameOver and the check at the top then
		// returns early.
		if (elapsed >= timeLimit && end()) {
			gameUI.gameEnd(false);
			gameUI.showLoseScreen(true);
		}
	}

	/// <summary>
	/// Only the first call matters: it starts the clock and hides the intro panel.
	/// </summary>
	public void didStartTrain () {
		if (clockRunning) {
			return;
		}
		clockRunning = true;
		gameUI.gameIntroPanel.gameObject.SetActive(false);
	}

	/// <summary>
	/// Ignored once the level has ended. Each passenger adds one coin, and reaching the target wins
	/// at once.
	/// </summary>
	public void didTransportPassengers (int n, int type) {
		if (gameOver) {
			return;
		}
		passengers += n;
		earnedCoins += n;
		gameUI.gameMenu.setPassengers(passengers);
		gameUI.gameMenu.setEarnedCoins(earnedCoins);
		if (passengers >= passengerTarget) {
			winLevel();
		}
	}

	public void winLevel () {
		// A false result means a crash or timeout already ended the level, so no win is recorded.
		if (!end()) {
			return;
		}
		var clocks = gameUI.gameMenu.countdown;
		// The share of time used picks the stars. With a limit of 60 and 30 elapsed, the share is
		// 0.5: three stars if that is within the green clock's end, two if within the yellow's,
		// else one.
		float fraction = elapsed / timeLimit;
		var rating = fraction <= clocks.greenClock.end ? Rating.threeStars
			: fraction <= clocks.yellowClock.end ? Rating.twoStars : Rating.oneStar;
		var data = Data.data();
		var id = gameUI.LevelInfo.levelId;
		// Only a better rating is stored, while coins are added on every win.
		if (rating > data.getRating(id)) {
			data.setRating(id, rating);
		}
		data.changeCoins(earnedCoins);
		data.didPlayIntro = true;
		gameUI.gameEnd(true);
		gameUI.showWinScreen(rating);
	}

	public void didCrash (GameObject point) {
		if (!end()) {
			return;
		}
		gameUI.crashAudio.Play();
		gameUI.gameEnd(false);
		gameUI.showLoseScreen(false);
	}

	// Marks the level over once; false when it already was.
	bool end () {
		if (gameOver) {
			return false;
		}
		gameOver = true;
		// Controls fade only if a ControlsPanel exists in the scene.
		var controls = FindObjectOfType<ControlsPanel>();
		if (controls != null) {
			controls.fadeoutAllControls();
		}
		return true;
	}
}
