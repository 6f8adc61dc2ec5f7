/*
 * Plays world 1-1 to each kind of ending and checks what it leaves behind: the clock running out,
 * wins with their hats, saved rating and coins, pausing, sharing a crash as a GIF, and an ending
 * firing only once. The tests drive the scene with run, wait and load, then read UI objects, Data
 * and the captured output. Most of them finish by requiring Engine.errors to be empty.
 */
using System.IO;
using System.Linq;
using System.Threading;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class LevelEndTests : GameTest
{
	/// <summary>
	/// These properties look their objects up again on each access, so they follow whichever scene
	/// was loaded last.
	/// </summary>
	static LevelControl lc => find<LevelControl>("Level Control");
	static GameUI ui => lc.gameUI;
	static Rating rating => Data.data().getRating(new LevelId(1, 1));
	/// <summary>
	/// Counts only the active hats, which are the ones the end panel is showing.
	/// </summary>
	static int hats => ui.gameEndPanel.hat.hats.Count(h => h.gameObject.activeSelf);
	static string gif => Application.persistentDataPath + "/replay.gif";

	// Runs frames until the shared intent is printed, the GIF being written on another thread.
	void shared(int times) {
		// Split gives one more piece than there are markers, so this loops until at least times
		// intents have been printed; with times 1 it stops at 2 pieces. After 2000 rounds it gives
		// up and the following asserts fail.
		for (int i = 0; i < 2000 && output.ToString().Split("startActivity:").Length <= times; i++) { Thread.Sleep(2); run("wait 0.03"); }
	}

	[Fact]
	public void clock() {
		load("world 1-1");
		var time = find<Text>("Time");
		var sound = find<AudioSource>("Countdown Sound");
		// The clock starts at 60 on the first tap and shows the time left rounded up, so 60 − 39.5
		// = 20.5 reads 21 and is still white.
		run("tap Train", "wait 39.5");
		Assert.Equal("21", time.text);
		Assert.Equal(Color.white, time.color);
		run("wait 1");
		// With 19.5 s left it reads 20 and turns yellow; with 9.5 s left it reads 10 in red, and
		// the countdown sound has played once.
		Assert.Equal(("20", Color.yellow, 0), (time.text, time.color, sound.playCount));
		run("wait 10");
		Assert.Equal(("10", Color.red, 1), (time.text, time.color, sound.playCount));
		Assert.False(lc.gameOver);
		run("wait 10");
		Assert.Equal("0", time.text);
		Assert.True(lc.gameOver);
		Assert.True(ui.gameFailPanel.gameObject.activeSelf);
		Assert.True(ui.gameFailPanel.timesUp.gameObject.activeSelf);
		Assert.Empty(Engine.errors);
	}

	[Fact]
	public void winByTarget() {
		load("world 1-1");
		// These taps end the level in a win without any click on the Win Button.
		run("tap Train", "wait 9.5", "tap Train", "wait 2", "tap Train", "wait 7", "tap Train");
		Assert.True(lc.gameOver);
		Assert.True(ui.gameEndPanel.gameObject.activeSelf);
		run("wait 3");
		Assert.Equal(3, hats);
		Assert.Equal(Rating.threeStars, rating);
		Assert.Equal(6, Data.data().loadCoins());
		Assert.True(Data.data().didPlayIntro);
		Assert.Empty(Engine.errors);
	}

	[Fact]
	public void pause() {
		load("world 1-1");
		var panel = ui.pausePanel.gameObject;
		run("key Escape");
		Assert.False(panel.activeSelf);
		run("tap Train", "key Escape");
		Assert.True(panel.activeSelf);
		var train = find<Train>("Train").transform.position;
		var time = find<Text>("Time").text;
		run("wait 2");
		Assert.Equal((train, time), (find<Train>("Train").transform.position, find<Text>("Time").text));
		run("click Continue", "wait 1");
		Assert.False(lc.paused);
		Assert.False(panel.activeSelf);
		Assert.NotEqual(train, find<Train>("Train").transform.position);
		run("click Pause Button");
		Assert.True(lc.paused);
		run("click Restart");
		Assert.False(lc.paused);
		Assert.True(ui.gameIntroPanel.gameObject.activeSelf);
		run("tap Train", "wait 1.5", "pause");
		Assert.True(ui.pausePanel.gameObject.activeSelf);
		run("click Pause Level Select");
		Assert.Equal("Level select", SceneManager.GetActiveScene().name);
		load("world 1-1");
		// After a win, neither Escape nor the pause command reopens the pause panel.
		run("tap Train", "click Win Button", "wait 1.5", "key Escape", "pause");
		Assert.False(ui.pausePanel.gameObject.activeSelf);
		Assert.False(lc.paused);
		Assert.Empty(Engine.errors);
	}

	[Fact]
	public void shareCrash() {
		load("world 1-1");
		run("tap Train", "wait 25.4", "tap Train", "wait 7");
		Assert.True(ui.gameFailPanel.gameObject.activeSelf);
		// The times-up part stays hidden, so this failure came from the crash and not from the
		// clock.
		Assert.False(ui.gameFailPanel.timesUp.gameObject.activeSelf);
		run("click Share");
		shared(1);
		Assert.Contains("[Progress Label] 100%", output.ToString());
		Assert.True(File.Exists(gif));
		Assert.Contains("type=image/gif", output.ToString());
		Assert.Contains("STREAM=file://" + gif, output.ToString());
		Assert.Contains("TEXT=I crashed my trains in First Stop!", output.ToString());
		Assert.Equal(10, Data.data().loadCoins());
		Assert.Empty(Engine.errors);
	}

	[Fact]
	public void ratingByClockColour() {
		(float wait, int hats, Rating saved)[] plays = {
			(55, 1, Rating.oneStar), (45, 2, Rating.twoStars), (55, 1, Rating.twoStars), (1, 3, Rating.threeStars) };
		foreach (var p in plays) {
			load("world 1-1");
			run("tap Train");
			wait(p.wait);
			run("click Win Button", "wait 3");
			Assert.Equal((p.hats, p.saved), (hats, rating));
		}
		Assert.Empty(Engine.errors);
	}

	[Fact]
	public void endingHappensOnce() {
		load("world 1-1");
		// Waiting 61 s lets the 60 s clock expire first, so the later win is ignored: no end panel
		// appears, nothing is saved and the losing music stays on.
		run("tap Train", "wait 61", "click Win Button", "wait 3");
		Assert.False(ui.gameEndPanel.gameObject.activeSelf);
		Assert.Equal((0, Rating.notCompleted, 0), (hats, rating, Data.data().loadCoins()));
		Assert.Equal("lose", ui.music.clip.name);
		load("world 1-1");
		run("tap Train", "click Win Button");
		// A crash reported after a win is ignored in the same way: no fail panel, no crash sound,
		// and the win music stays on.
		lc.didCrash(null);
		run("wait 1");
		Assert.False(ui.gameFailPanel.gameObject.activeSelf);
		Assert.Equal(0, ui.crashAudio.playCount);
		Assert.Equal("win", ui.music.clip.name);
		Assert.True(ui.gameEndPanel.gameObject.activeSelf);
		Assert.Empty(Engine.errors);
	}

	[Fact]
	public void nextLevelAfterWin() {
		load("world 1-1");
		run("tap Train", "click Win Button", "wait 3", "click Next Level");
		Assert.Equal("world 1-2", SceneManager.GetActiveScene().name);
		load("world 1-4");
		run("tap Train", "click Win Button", "wait 3", "click Next Level");
		Assert.Equal("Level select", SceneManager.GetActiveScene().name);
		Assert.Empty(Engine.errors);
	}

	[Fact]
	public void adButtonShowsAd() {
		load("world 1-1");
		run("tap Train", "click Win Button", "wait 3");
		Assert.True(ui.gameEndPanel.adButton.gameObject.activeSelf);
		run("click Ad Button");
		Assert.Contains("Ad shown", output.ToString());
		Assert.Empty(Engine.errors);
	}

	[Fact]
	public void secondShareReusesGif() {
		load("world 1-1");
		run("tap Train");
		lc.didCrash(null);
		int saves = 0;
		// Counts GIF processing passes, showing that the replay is encoded once for all three
		// shares.
		Camera.main.GetComponent<Moments.Recorder>().OnPreProcessingDone += () => saves++;
		// The two back-to-back clicks print one intent between them; the final count of 3 pieces
		// means two intents for three clicks.
		run("wait 1", "click Share", "click Share");
		shared(1);
		var written = File.GetLastWriteTimeUtc(gif);
		run("click Share");
		shared(2);
		Assert.Equal(3, output.ToString().Split("startActivity:").Length);
		Assert.Equal(1, saves);
		// The unchanged write time shows the file was not rewritten for the later share.
		Assert.Equal(written, File.GetLastWriteTimeUtc(gif));
		Assert.Equal(10, Data.data().loadCoins());
		Assert.Empty(Engine.errors);
	}

	[Fact]
	public void numberLabelEndsOnValue() {
		var label = make<NumberLabel>("countingSound", new GameObject("Sound").AddComponent<AudioSource>());
		var text = label.GetComponent<Text>();
		label.setValue(3);
		// When counting from 3 to 10 over 1 s, the value halfway through lies strictly between the
		// ends and the sound is playing. After 1.1 s the label sits exactly on 10 and the sound
		// has stopped.
		label.setValueAnimated(10, 1);
		wait(0.5f);
		Assert.InRange(int.Parse(text.text), 4, 9);
		Assert.True(label.countingSound.isPlaying);
		wait(0.6f);
		Assert.Equal("10", text.text);
		Assert.False(label.countingSound.isPlaying);
		label.setValueAnimated(-7, 0.7f);
		wait(1);
		Assert.Equal("-7", text.text);
	}
}
