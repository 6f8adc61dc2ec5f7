/*
 * In-game HUD for time, passengers and coins. Setters store values and return early while the
 * object is inactive. Update moves the shown passenger count one step per frame toward the real
 * count, and the time text is redrawn only when the whole second shown changes. setTime splits the
 * countdown clock into green, yellow and red spans for the last 20 and 10 seconds, or hides the
 * clocks when the level counts time up. Coin labels animate through NumberLabel, and FastSpin
 * icons spin when a count changes.
 */
using UnityEngine;
using System;
using UnityEngine.UI;

public class GameMenu : MonoBehaviour {
	[SerializeField]
	private ShowHide showHide;
	[SerializeField]
	private AudioSource countdownSound;

	[SerializeField]
	private NumberLabel coinsLabel;
	[SerializeField]
	private NumberLabel earnedCoinsLabel;

	public ClockParent countdown;
	[SerializeField]
	private Text timeLabel;
	[SerializeField]
	private Text timeSLabel;
	[SerializeField]
	private Text countLabel;
	[SerializeField]
	private Button pauseButton;

	[SerializeField]
	private AudioSource coin;
	[SerializeField]
	private FastSpin spinningPassenger;
	[SerializeField]
	private FastSpin spinningCoin;

	[SerializeField]
	private bool timeCountUp;
	[SerializeField]
	private bool noPassengerGoal;

	public Move moveStats;

	private int passengerTarget;
	[HideInInspector]
	public int PassengerTarget {
		get {
			return passengerTarget;
		}
		set {
			passengerTarget = value;
			updatePassengersLabel();
		}
	}
	
	[HideInInspector]
	public int passengers;
	/// <summary>
	/// Value currently shown in countLabel; it trails passengers and catches up in Update.
	/// </summary>
	private int displayedPassengers;

	[HideInInspector]
	public int coins;
	[HideInInspector]
	public int earnedCoins;

	private float timeLimit;
	private float timeElapsed;
	/// <summary>
	/// When non-null, Update steps it one second at a time toward timeElapsed and redraws without
	/// recolouring.
	/// </summary>
	private float? displayedTimeElapsed;

	/// <summary>
	/// -1 never matches a real displayed time, so the first draw always happens.
	/// </summary>
	private int lastDisplayedTime = -1;

	void Start () {
		showHide = GetComponent<ShowHide>();

		updatePassengersLabel();
		coinsLabel.countingSound = coin;
	}

	public void onPause (UnityEngine.Events.UnityAction action) {
		pauseButton.onClick.AddListener(action);
	}

	public void setPassengers (int passengers, bool animated = true) {
		if (!gameObject.activeSelf) {
			return;
		}

		bool animate = passengers != this.passengers;
		this.passengers = passengers;
		if (!animated) {
			// Set one below the target, so the next Update steps it up and redraws the label in
			// that frame.
			displayedPassengers = passengers - 1;
		}
		else if (animate && spinningPassenger != null) {
			spinningPassenger.startSpinning();
		}
	}

	public void setCoins (int coins, bool animated = true) {
		if (!gameObject.activeSelf) {
			return;
		}
		this.coins = coins;
		if (animated) {
			coinsLabel.setValueAnimated(coins, 1);
		} else {
			coinsLabel.setValue(coins);
		}
	}

	public void setEarnedCoins (int coins, bool animated = true) {
		if (!gameObject.activeSelf) {
			return;
		}
		// The coin spins only on an animated change to a different value.
		bool spin = coins != earnedCoins;
		this.earnedCoins = coins;
		if (animated) {
			earnedCoinsLabel.setValueAnimated(coins, 1);
			if (spin) {
				spinningCoin.startSpinning();
			}
		} else {
			earnedCoinsLabel.setValue(coins);
		}
		
	}

	public void hide () {
		if (!gameObject.activeSelf) {
			return;
		}

		showHide.hide(true, 0);
	}

	public void setTime (float limit, float elapsed) {
		if (!gameObject.activeSelf) {
			return;
		}
		if (timeCountUp) {
			countdown.greenClock.gameObject.SetActive(false);
			countdown.yellowClock.gameObject.SetActive(false);
			countdown.redClock.gameObject.SetActive(false);
		}
		else if (limit != timeLimit) {
			// Fractions of the limit at which 20 and 10 seconds remain: a 60 s limit gives 40/60 ≈
			// 0.67 and 50/60 ≈ 0.83.
			float yellowStart = 1f/limit*(limit-20);
			float redStart = 1f/limit*(limit-10);

			countdown.greenClock.start = 0;
			countdown.greenClock.end = yellowStart;
			countdown.yellowClock.start = yellowStart;
			countdown.yellowClock.end = redStart;
			countdown.redClock.start = redStart;
			countdown.redClock.end = 1;
		}

		// Values are stored and drawn right away only while no stepped time display is running.
		if (displayedTimeElapsed == null) {
			timeLimit = limit;
			timeElapsed = elapsed;
			updateTimeDisplay(timeLimit, timeElapsed);
		}
	}

	private void updateTimeDisplay(float limit, float elapsed, bool updateColor = true) {
		if (timeCountUp) {
			updateTimeCountUp(elapsed);
			return;
		}

		if (!gameObject.activeSelf) {
			return;
		}

		// Remaining whole seconds, floored at 0: a limit of 60 with 12.7 elapsed shows 48.
		int time = (int)Math.Max( (limit - (int)elapsed), 0);
		if (time == lastDisplayedTime) {
			return; // save a little cpu
		}
		timeLabel.text = time.ToString();
		if (updateColor) {
			// With under 10 s left, the sound and pop run once for each new second shown, because
			// unchanged seconds return above.
			if (limit - elapsed < 10) {
				timeLabel.color = Color.red;
				timeSLabel.color = Color.red;
				countdownSound.Play();
				countdown.GetComponent<Pop>().perform();
			} else if (limit - elapsed < 20) {
				timeLabel.color = Color.yellow;
				timeSLabel.color = Color.yellow;
			}
		}
		// Clock fill as a fraction of the limit.
		countdown.timeElapsed = elapsed / limit;
		lastDisplayedTime = time;
	}

	private void updateTimeCountUp(float elapsed) {
		if (!gameObject.activeSelf) {
			return;
		}

		// Shares lastDisplayedTime with the countdown path, since a level uses only one mode.
		int time = (int)elapsed;
		if (time == lastDisplayedTime) {
			return; // save a little cpu
		}
		timeLabel.text = time.ToString();

		lastDisplayedTime = time;
	}

	private void updatePassengersLabel() {
		if (!gameObject.activeSelf) {
			return;
		}
		if (noPassengerGoal) {
			countLabel.text = displayedPassengers.ToString();
		}
		else {
			countLabel.text = displayedPassengers + "/" + passengerTarget;
		}
	}

	void Update () {
		if (!gameObject.activeSelf) {
			return;
		}
		if (displayedTimeElapsed != null && (int)timeElapsed != (int)displayedTimeElapsed) {
			// Moves the shown time by one second per frame toward the real elapsed time.
			displayedTimeElapsed += timeElapsed > displayedTimeElapsed ? 1 : -1;
			updateTimeDisplay(timeLimit, displayedTimeElapsed.Value, false);
		}

		if (passengers != displayedPassengers) {
			// Going from 3 to 7 takes four frames, with the label redrawn on each.
			displayedPassengers += passengers > displayedPassengers ? 1 : -1;
			updatePassengersLabel();
		}
	}
}
