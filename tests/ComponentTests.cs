/*
 * Component tests for the game's scripts, run on the stubbed engine. Each test builds objects with
 * make or on, which set fields by name inside Engine.Build before Awake. It then moves time
 * forward with steps or wait and compares transforms, colors, activity flags, preferences or
 * counters with expected values. Trigger zones and trains are boxes with trigger colliders on the
 * x axis, so tests move them by x alone. Quality settings are static and outlive a test, so
 * Dispose puts them back.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static UnityEngine.Application;
using static UnityEngine.QualitySettings;
using static Xunit.Assert;
using P = Preferences;

public class ComponentTests : GameTest, IDisposable
{
	/// <summary>
	/// Because ComponentTests re-implements IDisposable, xUnit calls this instead of
	/// GameTest.Dispose. It restores the quality values the tests start from (qualityAndScreenshot
	/// expects antiAliasing 2 before lowering it), then runs the base Dispose, which resets the
	/// engine.
	/// </summary>
	void IDisposable.Dispose() {
		(targetFrameRate, antiAliasing, shadowResolution, shadowDistance) = (-1, 2, ShadowResolution.High, 150);
		Dispose();
	}

	// Awake finds what g holds
	static T on<T>(GameObject g, params object[] f) where T : Component {
		T c = null;
		// Unlike make, the caller supplies the GameObject, so components added beforehand (the
		// Image in anim, the RectTransform in uiAnimation) already exist. f holds field names and
		// values in pairs.
		Engine.Build(() => c = Scenes.add<T>(g, f));
		return c;
	}

	static Vector3 at(float x) => new Vector3(x, 0, 0);

	static T box<T>(T c, float x) where T : Component {
		c.gameObject.AddComponent<BoxCollider>().isTrigger = true;
		c.transform.position = at(x);
		return c;
	}

	static Train train(float x) {
		var t = box(make<Train>(), x);
		t.enabled = false; // only its collider counts
		return t;
	}

	/// <summary>
	/// Returns the signal at x 0, a lamp renderer on its own GameObject with two materials (stop
	/// first), and the signal's AudioSource, whose isPlaying shows the sound.
	/// </summary>
	static (Signal, Renderer, AudioSource) signal() {
		var s = box(make<Signal>(), 0);
		var r = s.mesh = new GameObject("Mesh").AddComponent<MeshRenderer>();
		r.sharedMaterials = new[] { new Material("Signal Stop"), new Material("Signal-Go") };
		return (s, r, s.gameObject.AddComponent<AudioSource>());
	}

	/// <summary>
	/// Each value is one frame's length, so steps(0.1f, 0.2f) runs two frames covering 0.3 seconds.
	/// </summary>
	static void steps(params float[] dts) { foreach (var dt in dts) Engine.Step(dt); }

	/// <summary>
	/// uiAnimation expects the second sprite after 0.6 seconds. Built with no sprites, it is a
	/// plain image that TutorialGamepad sets.
	/// </summary>
	static ImageAnimation anim(params Sprite[] s) {
		var g = new GameObject("Image", typeof(Image));
		return on<ImageAnimation>(g, "image", g.GetComponent<Image>(), "switchBetween", s, "changeSpeed", 0.5f);
	}

	static Sprite img(Component c) => c.GetComponent<Image>().sprite;
	/// <summary>
	/// Rounds to three places as a double, so float drift such as 1.0499999 still equals the
	/// expected 1.05.
	/// </summary>
	static double r3(float f) => Math.Round(f, 3);

	[Fact]
	public void preferences() {
		True(P.state == null && P.selectedWorld == null && P.sounds && !P.colorblind && P.skin == 0 && P.askForPushCount == 10);
		(P.state, P.selectedWorld, P.sounds, P.colorblind, P.skin, P.askForPushCount) = (0, new WorldId(3), false, true, 2, 3);
		persistentDataPath = persistentDataPath; // read back from the file
		Equal((0, 3, false, true, 2, 10, 3), (P.state, P.selectedWorld.Value.id, P.sounds, P.colorblind, P.skin, P.askForPushCount, PlayerPrefs.GetInt("ask_for_push_count")));
		(P.state, P.selectedWorld) = (null, new WorldId(0));
		True(P.state == null && P.selectedWorld == null);
		P.reset();
		True(P.sounds && !P.colorblind);
	}

	[Fact]
	public void uiAnimation() {
		Sprite a = new Sprite("a"), b = new Sprite("b");
		var ia = anim(a, b);
		wait(0.6f);
		Same(b, img(ia));
		var fade = make<Fade>("disableOnFadeOut", true);
		var cg = fade.GetComponent<CanvasGroup>();
		fade.fadeOut();
		// The sheet is shown from hidePosition y 200 on a linear curve while the fade runs. At
		// 0.25 seconds both are expected midway; at 0.55 both are done, with the fade object
		// switched off.
		var sh = on<ShowHide>(new GameObject("S", typeof(RectTransform)), "hidePosition", new Vector2(0, 200), "curve", AnimationCurve.Linear(0, 0, 1, 1));
		sh.hide(false);
		sh.show(true);
		wait(0.25f);
		True(cg.alpha > 0.1f && cg.alpha < 0.9f && sh.transform.localPosition.y is > 50 and < 150);
		wait(0.3f);
		Equal((0f, 0f, false), (sh.transform.localPosition.y, cg.alpha, fade.gameObject.activeSelf));
		var pulse = make<Pulse>("trigger", "Start").transform;
		var shake = make<Shake>("trigger", "Start").transform;
		var rested = new GameObject("Rested");
		rested.transform.localPosition = at(5);
		on<Shake>(rested, "trigger", "OnEnable");
		var fast = make<FastSpin>("curve", AnimationCurve.EaseInOut(0, 4, 1, 0));
		var spin = make<Spinning>("speed", 1f).transform;
		var gift = make<GiftCoinsLabel>("countCurve", AnimationCurve.Linear(0, 0, 1, 1)).GetComponent<Text>();
		var prog = make<Progress>("filled", 1f).gameObject.AddComponent<RectTransform>();
		prog.localScale = new Vector3(0.5f, 1, 1);
		var grow = make<SpawnResizer>();
		steps(0.25f);
		fast.startSpinning();
		Equal((1.05, 1.0, 0.52, 0.3), (r3(pulse.localScale.x), r3(spin.localEulerAngles.z), r3(prog.localScale.x), r3(grow.transform.localScale.x)));
		steps(0.1f);
		True(fast.transform.localScale.x > 1.5f && shake.localPosition.y < -1);
		wait(2);
		Equal((1f, 0.0, "10000", 0.5f, false, 1f), (fast.transform.localScale.x, r3(shake.localPosition.y), gift.text, grow.transform.localScale.x, grow.enabled, prog.localScale.x));
		Equal(5f, rested.transform.localPosition.x);
		make<Camera>().tag = "MainCamera";
		var ui = make<FloatingUI>("attachedTo", new GameObject("At"));
		ui.attachedTo.transform.position = new Vector3(0, 0, 10);
		ui.gameObject.AddComponent<RectTransform>().SetParent(make<Canvas>("scaleFactor", 2f).transform, false);
		var th = on<ThunderAnimation>(new GameObject("T", typeof(CanvasRenderer), typeof(AudioSource)), "curve", AnimationCurve.Linear(0, 1, 1, 0), "duration", 1f);
		var sg = make<Shimmer>().GetComponent<CanvasGroup>();
		float shine = 0;
		// 450 frames of 1/30 second make 15 seconds. shine keeps the highest Shimmer alpha seen,
		// which must pass 0.9 at least once.
		for (int i = 0; i < 450; i++, shine = Math.Max(shine, sg.alpha)) steps(1 / 30f);
		Equal(new Vector2(320, 180), (Vector2)ui.transform.localPosition);
		Equal(1, th.GetComponent<AudioSource>().playCount);
		True(shine > 0.9f);
		Empty(Engine.errors);
	}

	[Fact]
	public void tutorial() {
		var s = "abcde".Select(n => new Sprite(n + "")).ToArray();
		ImageAnimation l = anim(), r = anim();
		var pad = make<TutorialGamepad>("leftGamepad", l, "rightGamepad", r, "controllerTrigger", s[0], "controllerTriggerRed", s[1],
			"controllerTriggerDown", s[2], "controllerButton", s[3], "controllerButtonRed", s[4]);
		steps(0.1f);
		pad.setStateByString("showPressTrigger");
		Equal((s[0], null), (img(l), img(r)));
		// Holding Alt is expected to show the pressed trigger left and the button right. Releasing
		// it restores the first pair.
		Input.SetButton("Alt", true);
		steps(0.1f);
		Equal((s[2], s[3]), (img(l), img(r)));
		Input.SetButton("Alt", false);
		steps(0.1f);
		Equal((s[0], null), (img(l), img(r)));
		var fw = new[] { new GameObject("F1"), new GameObject("F2") };
		foreach (var f in fw) f.SetActive(false);
		make<TutorialFireworks>("fireworks", fw).showFireworks();
		True(fw[0].activeSelf && !fw[1].activeSelf);
		wait(0.25f);
		True(fw[1].activeSelf);
		var popup = make<NewGamePopup>();
		popup.gameObject.AddComponent<Pop>();
		// newgamesignedup records the choice: 1 for no thanks, 2 for sure.
		popup.noThanksPressed();
		Equal(1, PlayerPrefs.GetInt("newgamesignedup"));
		wait(0.5f);
		False(popup.gameObject.activeSelf);
		popup.surePressed();
		Equal(2, PlayerPrefs.GetInt("newgamesignedup"));
		make<UnityEngine.EventSystems.EventSystem>();
		var button = make<Button>();
		make<SelectOnEnable>("selectThis", button);
		Same(button.gameObject, UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject);
	}

	[Fact]
	public void unknownTutorialStateThrows() => ThrowsAny<Exception>(() => make<TutorialGamepad>().setStateByString("showPressAlt"));

	[Fact]
	public void rocketAndOutro() {
		var off = new GameObject("Off");
		off.SetActive(false);
		var st = "RBY".Select(c => off.AddComponent<Station>()).ToArray();
		var v = "123".Select(c => new GameObject("V" + c)).ToArray();
		make<Rocket>("redStation", st[0], "blueStation", st[1], "yellowStation", st[2], "variation1", v[0], "variation2", v[1], "variation3", v[2], "variationTime", 1f);
		// Encodes the three station types, then each variation as 1 if active. "012100" means
		// types 0, 1, 2 with only variation1 shown.
		string rocket() => string.Concat(st.Select(s => s.type)) + string.Concat(v.Select(g => g.activeSelf ? 1 : 0));
		steps(0.5f);
		Equal("012100", rocket());
		steps(0.6f);
		// At 1.1 seconds, past variationTime 1, the types rotate to 2, 0, 1 and variation2 shows.
		// Two more seconds bring the three-step cycle back.
		Equal("201010", rocket());
		steps(1, 1);
		Equal("012100", rocket());
		var ex = new GameObject("Ex");
		ex.SetActive(false);
		var lift = make<RocketLiftoff>("curve", AnimationCurve.Linear(0, 0, 1, 1), "duration", 1f, "amount", 10f, "exhausts", ex);
		bool done = false;
		lift.onFinishedLaunch.AddListener(() => done = true);
		var door = make<RocketEntrance>("rotationVector", new Vector3(0, 0, 90));
		var stars = make<StarParallax>();
		steps(0.5f);
		lift.animate();
		door.close();
		stars.startParallax();
		steps(0.5f);
		// Half of a one-second linear launch with amount 10 puts the rocket at y 5, with its
		// exhausts on while it rises.
		Equal((5.0, -1.0, true), (r3(lift.transform.localPosition.y), r3(stars.transform.position.x), ex.activeSelf));
		steps(0.6f);
		Equal((true, false, false, 90.0), (done, ex.activeSelf, lift.gameObject.activeSelf, r3(door.transform.localEulerAngles.z)));
		var cloud = make<CloudDisappear>();
		cloud.animate();
		var fire = make<Firework>();
		steps(1);
		Equal((0.96, 4.0), (r3(cloud.transform.localScale.x), r3(fire.transform.localPosition.y)));
		steps(4.5f, 1);
		wait(6);
		// fire == null relies on the fake null of destroyed objects: the Firework is expected to
		// have destroyed itself.
		True(fire == null && !cloud.gameObject.activeSelf);
		make<OutroCamera>().gameObject.AddComponent<CameraHandler>();
		var ps = make<Presimulate>("initialSteps", 5).gameObject.AddComponent<ParticleSystem>();
		var m = new Material("M");
		make<RenderOrder>("order", 3000).gameObject.AddComponent<MeshRenderer>().sharedMaterial = m;
		var cube = make<LevelSelectCube>("stars", ps);
		var mesh = cube.gameObject.AddComponent<MeshRenderer>();
		var enter = make<LevelEnterButton>();
		enter.gameObject.SetActive(false);
		enter.animateIn();
		enter.animateOut();
		steps(0.1f);
		cube.starBurst();
		True(enter.gameObject.activeSelf && !mesh.enabled && m.renderQueue == 3000);
		Equal((60f, true, 5f, 20), (shadowDistance, ps.isPlaying, ps.time, ps.particleCount));
	}

	[Fact]
	public void trackSide() {
		var (_, r, au) = signal();
		(Color, Color, bool) lamps() => (r.materials[0].color, r.materials[1].color, au.isPlaying);
		var t = train(0);
		// A train over the signal turns the stop lamp red and starts the sound within 0.3 seconds.
		// At x 10 both lamps go gray and the sound stops.
		steps(0.1f, 0.2f);
		Equal((Color.red, Color.gray, true), lamps());
		t.transform.position = at(10);
		steps(0.1f);
		Equal((Color.gray, Color.gray, false), lamps());
		var h = train(50);
		var fl = h.controlIndicator = make<Fade>().gameObject.AddComponent<FloatingUI>();
		fl.enabled = false;
		fl.attachedTo = h.gameObject;
		(float, int) hidden() => (fl.GetComponent<CanvasGroup>().alpha, h.hideTrainControlsInside);
		box(make<HideTrainControl>(), 50);
		steps(0.1f);
		Equal((0f, 1), hidden()); // at once in the first second
		h.transform.position = at(60);
		steps(0.1f, 0.6f);
		Equal((1f, 0), hidden());
		h.transform.position = at(50);
		steps(0.1f, 0.6f);
		Equal((0f, 1), hidden());
		var sp = box(make<Splash>("splashEffect", Engine.Prefab(new GameObject("Fx"))), 100);
		// The splash effect is expected at the drop's x and z but at the splash's own height, y 0.
		new GameObject("Drop").AddComponent<BoxCollider>().transform.position = new Vector3(100.3f, 0.4f, 0.2f);
		steps(0.1f);
		True(Vector3.Distance(new Vector3(100.3f, 0, 0.2f), sp.transform.GetChild(0).position) < 1e-3f);
		var coin = make<GiftCoin>();
		var snd = coin.gameObject.AddComponent<AudioSource>();
		var body = coin.gameObject.AddComponent<Rigidbody>();
		steps(0.1f);
		foreach (var v in new[] { 0.1f, 1 }) {
			body.velocity = at(v);
			// OnCollisionEnter is non-public, so it is invoked by reflection with no arguments. A
			// hit at speed 0.1 stays silent and at 1 plays.
			typeof(GiftCoin).GetMethod("OnCollisionEnter", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(coin, null);
			Equal(v > 0.2f, snd.isPlaying);
		}
		InRange(snd.pitch, 0.7f, 1.3f);
	}

	[Fact]
	public void lookoutHoldsSignalOff() {
		var (s, _, au) = signal();
		box(make<SignalLookout>("parent", s), 5);
		Train a = train(5), b = train(20);
		// Train a sits on the lookout at x 5, and while it is there b reaching the signal must not
		// start the sound. Once both have left for x 20, b's return does start it.
		steps(0.1f);
		b.transform.position = at(0);
		steps(0.1f, 0.5f);
		False(au.isPlaying);
		a.transform.position = b.transform.position = at(20);
		steps(0.1f);
		b.transform.position = at(0);
		steps(0.1f, 0.2f);
		True(au.isPlaying);
	}

	[Fact]
	public void qualityAndScreenshot() {
		targetFrameRate = 60;
		make<QualityAdjuster>();
		for (int i = 0; i < 600; i++) steps(1 / 60f);
		Equal((60, 2), (targetFrameRate, antiAliasing));
		// at 10 fps: the cap, then antialiasing, then shadows
		int until(Func<bool> done) { int n = 0; for (; !done() && n < 1000; n++) steps(0.1f); return n; }
		// With 0.1 second frames the cap falls to 30 after 50 to 60 seconds. Antialiasing and then
		// shadows each drop after another 10 to 12 seconds.
		InRange(until(() => targetFrameRate == 30), 500, 600);
		Equal((2, ShadowResolution.High), (antiAliasing, shadowResolution));
		InRange(until(() => antiAliasing == 0), 100, 120);
		Equal(ShadowResolution.High, shadowResolution);
		InRange(until(() => shadowResolution == ShadowResolution.Low), 100, 120);
		make<Screenshot>();
		Input.SetKey(KeyCode.Space, true);
		steps(0.1f);
		Equal((0, ShadowResolution.VeryHigh), (antiAliasing, shadowResolution));
		Equal(new byte[] { 137, 80, 78, 71 }, File.ReadAllBytes(Path.Combine(persistentDataPath, "lol.png")).Take(4));
	}

	[Fact]
	public void animatorStates() {
		var an = make<Animator>();
		new GameEndStart().OnStateEnter(an, default, 0);
		False(an.stopped);
		new Stop().OnStateEnter(an, default, 0);
		True(an.stopped);
		// Remove is expected to Destroy the object. The stub only queues that, so gameObject
		// compares equal to null only after a step.
		new Remove().OnStateEnter(an, default, 0);
		steps(0.1f);
		True(an.gameObject == null);
	}

	[Fact]
	public void utils() {
		// minIndexWhere gives 2, the index of the smallest value 1. clamp keeps 5 at 3, -1 at 0
		// and 2 as it is.
		Equal((2, 3, 0, 2), (new[] { 3, 2, 1, 4 }.minIndexWhere((a, b) => a < b), Utils.clamp(5, 0, 3), Utils.clamp(-1, 0, 3), Utils.clamp(2, 0, 3)));
		var none = Null.from<string>(null);
		Equal((0, "x", 0), (none.map(s => s.Length).value, none.valueOr("x"), Null.map((string)null, s => s.Length)));
		ThrowsAny<Exception>(() => none.unwrap());
		Equal((3, 3), (Null.from("abc").map(s => s.Length).unwrap(), Null.map("abc", s => s.Length)));
		var mb = make<MonoBehaviour>();
		int n = 0;
		Dispatch.after(mb, 0.5f, () => n++);
		mb.dispatchAfter(1, () => n += 10);
		// At 0.6 seconds only the 0.5 second callback has run (n = 1). At 1.1 both have run (1 +
		// 10 = 11).
		wait(0.6f);
		Equal(1, n);
		wait(0.5f);
		Equal(11, n);
	}

	[Fact]
	public void utilsRules() {
		// Ties go to the first: "a" and "b" both have length 1, and index 1 wins.
		Equal(1, new[] { "abc", "a", "b" }.minIndexWhere((a, b) => a.Length < b.Length));
		var mb = make<MonoBehaviour>();
		bool called = false;
		Dispatch.after(mb, 0.2f, () => called = true);
		// A callback whose owner is destroyed before its 0.2 seconds pass must never run.
		GameObject.Destroy(mb.gameObject);
		wait(0.5f);
		False(called);
		Equal(0, new int[0].minIndexWhere((a, b) => a < b));
	}

	[Fact]
	public void fadeSkipsAtTarget() {
		var f = make<Fade>();
		var g = f.GetComponent<CanvasGroup>();
		f.fadeIn();
		steps(0.1f);
		Equal(1, g.alpha);
		g.alpha = 0;
		f.fadeOut();
		steps(0.1f);
		Equal(0, g.alpha);
		g.alpha = 0.5f;
		f.fadeIn();
		Equal(0, g.alpha); // a fade in restarts from 0
	}
}
