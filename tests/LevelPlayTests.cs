/*
 * Plays world 1-1 to check train movement under taps, number keys and gamepad mode, passenger
 * loading and delivery, crashes and the end-of-rail message, routing through the Track 1 switch,
 * and station rules. Some tests call Station, TrackPoint and wagon methods directly instead of
 * simulating input.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class LevelPlayTests : GameTest
{
	static string text(string name) => find<Text>(name).text;

	[Fact]
	public void trainsRunStopAndSwitch() {
		load("world 1-1");
		var t = find<Train>("Train");
		var intro = find<GameIntroPanel>("Intro Panel").gameObject;
		float x = t.transform.position.x;
		wait(1);
		// Before the first tap the train stays where it is and the clock holds at 60.
		Assert.Equal(x, t.transform.position.x);
		Assert.Equal("60", text("Time"));
		run("tap Train");
		wait(1);
		Assert.True(t.transform.position.x > x + 3);
		Assert.False(intro.activeSelf);
		Assert.Equal("59", text("Time"));
		run("tap Train");
		x = t.transform.position.x;
		wait(1);
		Assert.Equal(x, t.transform.position.x);
		// Key 1 toggles train 1 like a tap: the first press starts it and the second stops it.
		run("key Alpha1");
		Assert.False(t.stopped);
		run("key Alpha1");
		Assert.True(t.stopped);
		run("gamepad on");
		wait(1);
		run("key Alpha1");
		Assert.False(t.stopped);
		run("key Alpha1");
		Assert.True(t.stopped);
		// With Shift held, key 1 sets the Track 1 switch to branch 2 instead of toggling the
		// train, and the train stays stopped.
		run("key LeftShift Alpha1");
		Assert.True(t.stopped);
		Assert.Equal(2, find<TrackSwitch>("Track 1").selectedBranch);
		run("key Alpha1");
		wait(2);
		// Once restarted, the train heads for Track 5, the branch the switch now selects.
		Assert.Equal("Track 5", t.toPoint.name);
		Assert.Empty(Engine.errors);
	}

	[Fact]
	public void passengersRideBetweenStations() {
		load("world 1-1");
		var t = find<Train>("Train");
		var w = find<Wagon>("Wagon");
		var blue = find<Station>("Station Blue");
		Assert.Equal(3, blue.GetComponentsInChildren<Person>().Length);
		run("tap Train");
		wait(9.5f);
		Assert.Equal(6, blue.GetComponentsInChildren<Person>().Length);
		// Stopping at Blue loads all six waiting people as type 0. The Passengers label counts
		// deliveries, so it still reads 0/5.
		run("tap Train");
		Assert.Equal(0, t.type);
		Assert.Equal(0, w.type);
		Assert.Equal(6, t.passengers + w.passengers);
		Assert.Equal("0/5", text("Passengers"));
		run("tap Train");
		wait(7);
		run("tap Train");
		wait(2);
		// Six have been delivered against the 5 shown, earning 6 coins, and the train now carries
		// type 1.
		Assert.Equal("6/5", text("Passengers"));
		Assert.Equal("6", text("Earned Coins"));
		Assert.Equal(1, t.type);
		blue.generateType0 = false;
		var idle = Object.Instantiate(blue.gameObject);
		int people = idle.GetComponentsInChildren<Person>().Length;
		wait(4);
		Assert.Equal(people, idle.GetComponentsInChildren<Person>().Length);
		Assert.Empty(Engine.errors);
	}

	[Fact]
	public void crashesEndTheLevel() {
		load("world 1-1");
		foreach (var w in Object.FindObjectsOfType<Wagon>()) w.gameObject.layer = 9;
		var fail = find<GameUI>("Game UI").gameFailPanel;
		wait(18.8f);
		run("tap Train");
		wait(22);
		// The level failed by crash with the times-up part hidden, and no end-of-rail message has
		// been printed yet.
		Assert.True(fail.gameObject.activeSelf);
		Assert.False(fail.timesUp.gameObject.activeSelf);
		Assert.DoesNotContain("END OF RAIL", output.ToString());
		run("click Try Again");
		Assert.Equal("world 1-1", SceneManager.GetActiveScene().name);
		Assert.Null(Host.find("Fail Panel"));
		Assert.True(find<Train>("Train").stopped);
		// Switching Track 1 first sends the train down the branch that ends at Track 5, which has
		// no next point.
		run("key LeftShift Alpha1");
		run("tap Train");
		wait(8);
		Assert.Contains("END OF RAIL", output.ToString());
		run("click Fail Level Select");
		Assert.Equal("Level select", SceneManager.GetActiveScene().name);
	}

	[Fact]
	public void nextPointFollowsSwitchAndEnds() {
		load("world 1-1");
		TrackPoint p(int i) => find<TrackPoint>("Track " + i);
		// nextPoint depends on the point the train came from. Coming from 0, Track 1 leads to 2,
		// or to 5 once switched. Heading back from either branch it leads to 0. Past 5 there is
		// nothing, so it returns null.
		Assert.Same(p(2), p(1).nextPoint(p(0)));
		find<TrackSwitch>("Track 1").performSwitch();
		Assert.Same(p(5), p(1).nextPoint(p(0)));
		Assert.Same(p(0), p(1).nextPoint(p(2)));
		Assert.Same(p(0), p(1).nextPoint(p(5)));
		Assert.Null(p(5).nextPoint(p(1)));
		find<TrackSwitch>("Track 1").performSwitch();
		Assert.Same(p(2), p(1).nextPoint(p(0)));
	}

	[Fact]
	public void stationRules() {
		load("world 1-1");
		var t = find<Train>("Train");
		var w = find<Wagon>("Wagon");
		var blue = find<Station>("Station Blue");
		var people = blue.GetComponentsInChildren<Person>();
		// Only the two people set to type 2 board, and both cars take type 2; the third person
		// stays at the station as type 0.
		people[0].setType(2);
		people[1].setType(2);
		blue.MovePeople(t);
		Assert.Equal(2, t.type);
		Assert.Equal(2, w.type);
		Assert.Equal(2, t.passengers + w.passengers);
		wait(3);
		Assert.True(people[2]);
		Assert.Equal(0, people[2].type);

		t.updateType(0);
		w.updateType(1);
		w.passengers = 1;
		// Red takes the train's type 0 load, which brings the delivered count to 2 and empties the
		// train; the wagon's type 1 passenger stays on board.
		find<Station>("Station Red").UnloadPeople(new List<Wagon> { t, w });
		wait(1);
		var menu = find<GameMenu>("HUD");
		Assert.Equal(2, menu.passengers);
		Assert.Null(t.type);
		Assert.Equal(0, t.passengers);
		Assert.Equal(1, w.type);
		Assert.Equal(1, w.passengers);

		// A competitor train stopping at Blue removes the waiting people yet carries none of them
		// itself.
		t.competitorTrain = true;
		run("tap Train");
		wait(9.5f);
		run("tap Train");
		wait(2);
		Assert.False(people[2]);
		Assert.True(blue.GetComponentsInChildren<Person>().Length <= 1);
		Assert.Equal(0, t.passengers);
		Assert.Null(t.type);
		Assert.Empty(Engine.errors);
	}
}
