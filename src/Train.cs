/*
 * A locomotive. Start places it on its track, collects its chain of coupled wagons and sets the
 * brake lights. Update moves it each frame unless it is stopped or the level is paused or over.
 * Stopping inside a station trigger exchanges passengers, and running off a track end reports a
 * crash.
 */
using UnityEngine;
using System.Collections.Generic;

public class Train : Wagon {
	[Header("Train properties")]
	public bool userControl = true;
	public bool competitorTrain;
	public bool stopped;
	public TrackPoint startTo;
	public TrackPoint startFrom;
	public float startProgress;
	public float speed = 5;

	[HideInInspector] public int hideTrainControlsInside;
	[HideInInspector] public FloatingUI controlIndicator;
	[HideInInspector] public List<Wagon> wagons = new List<Wagon>();

	Station station;

	void Start () {
		Init(startTo, startFrom, startProgress);
		// Follows the wagon links, so wagons leaves out the locomotive itself.
		for (var w = wagon; w != null; w = w.wagon) {
			wagons.Add(w);
		}
		setBrakeLights(stopped);
	}

	void Update () {
		var level = LevelControl.levelControl();
		if (stopped || (level != null && (level.paused || level.gameOver))) {
			return;
		}
		move(speed * Time.deltaTime);
	}

	public void ToggleStop () {
		stopped = !stopped;
		setBrakeLights(stopped);
		var level = LevelControl.levelControl();
		if (level != null) {
			// Every toggle reports to the level, though only the first start runs the clock.
			level.didStartTrain();
		}
		if (!stopped || station == null) {
			return;
		}
		var all = new List<Wagon>(wagons);
		all.Insert(0, this);
		if (competitorTrain) {
			// A competitor takes as many people as its cars have free seats: capacities of 4 and 4
			// holding 1 and 3 give 4.
			int free = 0;
			foreach (var w in all) {
				free += w.capacity - w.passengers;
			}
			station.stealPeople(transform.position, free);
		} else {
			station.UnloadPeople(all);
			station.MovePeople(this);
		}
	}

	// Running off a rail end crashes the level too.
	public override void moveToNextPoint () {
		base.moveToNextPoint();
		var level = LevelControl.levelControl();
		if (toPoint == null && level != null) {
			level.didCrash(gameObject);
		}
	}

	public override void OnTriggerEnter (Collider other) {
		var s = other.GetComponent<Station>();
		if (s != null) {
			station = s;
		}
		base.OnTriggerEnter(other);
	}

	void OnTriggerExit (Collider other) {
		var s = other.GetComponent<Station>();
		if (s != null && s == station) {
			station = null;
		}
	}
}
