using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ComponentTests : GameTest, IDisposable
{
	readonly (int, int, ShadowResolution, float) saved = (Application.targetFrameRate, QualitySettings.antiAliasing, QualitySettings.shadowResolution, QualitySettings.shadowDistance);

	void IDisposable.Dispose() {
		(Application.targetFrameRate, QualitySettings.antiAliasing, QualitySettings.shadowResolution, QualitySettings.shadowDistance) = saved;
		Dispose();
	}

	// A component added to an object that already holds what its Awake reads.
	static T on<T>(GameObject g, params object[] f) where T : Component {
		T c = null;
		Engine.Build(() => c = Scenes.add<T>(g, f));
		return c;
	}

	static T area<T>(float x, params object[] f) where T : Component {
		var c = make<T>(f);
		c.gameObject.AddComponent<BoxCollider>().isTrigger = true;
		c.transform.position = new Vector3(x, 0, 0);
		return c;
	}

	// A train that only carries its collider: its own scripts stay off.
	static Train train(float x) {
		Train t = null;
		Engine.Build(() => (t = new GameObject("Train").AddComponent<Train>()).enabled = false);
		t.gameObject.AddComponent<BoxCollider>();
		t.transform.position = new Vector3(x, 0, 0);
		return t;
	}

	static (Signal, Renderer, AudioSource) signal() {
		var s = area<Signal>(0);
		var r = new GameObject("Mesh").AddComponent<MeshRenderer>();
		r.sharedMaterials = new[] { new Material("Signal Stop"), new Material("Signal-Go") };
		s.mesh = r;
		return (s, r, s.gameObject.AddComponent<AudioSource>());
	}

	static void steps(params float[] dts) { foreach (var dt in dts) Engine.Step(dt); }

	static ImageAnimation anim(params Sprite[] s) {
		var g = new GameObject("Image", typeof(Image));
		return on<ImageAnimation>(g, "image", g.GetComponent<Image>(), "switchBetween", s, "changeSpeed", 0.5f);
	}

	[Fact]
	public void preferences() {
		Assert.Null(Preferences.state);
		Assert.Null(Preferences.selectedWorld);
		Assert.True(Preferences.justStarted && Preferences.sounds);
		Assert.False(Preferences.colorblind || Preferences.levelSelectFingerShown || Preferences.pointedToIndustrialRegion || Preferences.unlockEvilTrain);
		Assert.Equal((0, 10), (Preferences.skin, Preferences.askForPushCount));
		Preferences.state = 0;
		Preferences.selectedWorld = new WorldId(3);
		Preferences.justStarted = Preferences.sounds = false;
		Preferences.colorblind = Preferences.levelSelectFingerShown = Preferences.pointedToIndustrialRegion = Preferences.unlockEvilTrain = true;
		Preferences.skin = 2;
		Preferences.askForPushCount = 3;
		Application.persistentDataPath = Application.persistentDataPath; // read back from the file
		Assert.Equal(0, Preferences.state);
		Assert.Equal(3, Preferences.selectedWorld.Value.id);
		Assert.False(Preferences.justStarted || Preferences.sounds);
		Assert.True(Preferences.colorblind && Preferences.levelSelectFingerShown && Preferences.pointedToIndustrialRegion && Preferences.unlockEvilTrain);
		Assert.Equal((2, 10, 3), (Preferences.skin, Preferences.askForPushCount, PlayerPrefs.GetInt("ask_for_push_count")));
		Preferences.state = null;
		Preferences.selectedWorld = new WorldId(0);
		Assert.Null(Preferences.state);
		Assert.Null(Preferences.selectedWorld);
		Preferences.reset();
		Assert.True(Preferences.sounds && !Preferences.colorblind);
	}

	[Fact]
	public void uiAnimation() {
		Sprite a = new Sprite("a"), b = new Sprite("b");
		var ia = anim(a, b);
		var img = ia.GetComponent<Image>();
		wait(0.4f);
		Assert.Same(a, img.sprite);
		wait(0.2f);
		Assert.Same(b, img.sprite);
		wait(0.5f);
		Assert.Same(a, img.sprite);
		ia.setSprites(null);
		Assert.False(ia.gameObject.activeSelf);

		var fade = make<Fade>("disableOnFadeOut", true);
		var group = fade.GetComponent<CanvasGroup>();
		fade.fadeOut();
		wait(0.25f);
		Assert.InRange(group.alpha, 0.1f, 0.9f);
		wait(0.4f);
		Assert.Equal(0, group.alpha);
		Assert.False(fade.gameObject.activeSelf);

		var sh = on<ShowHide>(new GameObject("S", typeof(RectTransform)), "hidePosition", new Vector2(0, 200), "curve", AnimationCurve.Linear(0, 0, 1, 1));
		var rt = (RectTransform)sh.transform;
		sh.hide(false);
		Assert.Equal(200, rt.anchoredPosition.y);
		sh.show(true);
		wait(0.25f);
		Assert.InRange(rt.anchoredPosition.y, 50, 150);
		wait(0.3f);
		Assert.Equal(Vector2.zero, rt.anchoredPosition);

		var pulse = make<Pulse>("trigger", "Start");
		var shake = make<Shake>("trigger", "Start");
		var fast = make<FastSpin>("curve", AnimationCurve.EaseInOut(0, 4, 1, 0));
		var spin = make<Spinning>("speed", 1f);
		var gift = make<GiftCoinsLabel>("countCurve", AnimationCurve.Linear(0, 0, 1, 1));
		Engine.Step(0.1f);
		Assert.Equal(1.05, pulse.transform.localScale.x, 3);
		fast.startSpinning();
		wait(0.1f);
		Assert.InRange(fast.transform.localScale.x, 1.5f, 2);
		Assert.NotEqual(0, fast.transform.localEulerAngles.x);
		Assert.True(Math.Abs(shake.transform.localPosition.y) > 1);
		wait(0.7f);
		Assert.InRange(pulse.transform.localScale.x, 1.09f, 1.1f);
		Assert.Equal(0, shake.transform.localPosition.y, 3);
		Assert.InRange(int.Parse(gift.GetComponent<Text>().text), 3500, 6500);
		wait(1.3f);
		Assert.Equal(1, fast.transform.localScale.x);
		Assert.Equal("10000", gift.GetComponent<Text>().text);
		Assert.Equal(34, gift.GetComponent<Text>().fontSize);
		Assert.Equal(75, spin.transform.localEulerAngles.z, 1);

		var prog = make<Progress>("filled", 1f);
		prog.gameObject.AddComponent<RectTransform>().localScale = new Vector3(0.5f, 1, 1);
		var grow = make<SpawnResizer>();
		steps(0.25f);
		Assert.Equal(0.52, prog.transform.localScale.x, 3);
		Assert.Equal(0.3, grow.transform.localScale.x, 3);
		steps(0.5f);
		Assert.Equal(0.5, grow.transform.localScale.x, 3);
		Assert.False(grow.enabled);
		wait(1);
		Assert.Equal(1, prog.transform.localScale.x);

		var cam = make<Camera>();
		cam.tag = "MainCamera";
		var target = new GameObject("Target");
		target.transform.position = new Vector3(0, 0, 10);
		var ui = make<FloatingUI>("attachedTo", target);
		ui.gameObject.AddComponent<RectTransform>();
		ui.transform.SetParent(make<Canvas>("scaleFactor", 2f).transform, false);

		var th = on<ThunderAnimation>(new GameObject("T", typeof(CanvasRenderer), typeof(AudioSource)), "curve", AnimationCurve.Linear(0, 1, 1, 0), "duration", 1f);
		var cr = th.GetComponent<CanvasRenderer>();
		var shimmer = make<Shimmer>().GetComponent<CanvasGroup>();
		Assert.Equal((0f, 0f), (cr.GetAlpha(), shimmer.alpha));
		float flash = 0, shine = 0;
		for (int i = 0; i < 450; i++) {
			Engine.Step(1 / 30f);
			(flash, shine) = (Math.Max(flash, cr.GetAlpha()), Math.Max(shine, shimmer.alpha));
		}
		Assert.Equal(new Vector2(320, 180), ((RectTransform)ui.transform).anchoredPosition);
		Assert.Equal(1, th.GetComponent<AudioSource>().playCount);
		Assert.True(flash > 0.9f && shine > 0.9f);
		Assert.Empty(Engine.errors);
	}

	[Fact]
	public void tutorial() {
		var s = "trigger red down button buttonRed".Split(' ').Select(n => new Sprite(n)).ToArray();
		ImageAnimation l = anim(), r = anim();
		var pad = make<TutorialGamepad>("leftGamepad", l, "rightGamepad", r, "controllerTrigger", s[0], "controllerTriggerRed", s[1],
			"controllerTriggerDown", s[2], "controllerButton", s[3], "controllerButtonRed", s[4]);
		Engine.Step(0.1f);
		Assert.False(l.gameObject.activeSelf || r.gameObject.activeSelf);
		pad.setStateByString("showPressTrigger");
		Assert.Same(s[0], l.GetComponent<Image>().sprite);
		Assert.False(r.gameObject.activeSelf);
		Input.SetButton("Alt", true);
		Engine.Step(0.1f);
		Assert.Same(s[2], l.GetComponent<Image>().sprite);
		Assert.Same(s[3], r.GetComponent<Image>().sprite);
		Input.SetButton("Alt", false);
		Engine.Step(0.1f);
		Assert.Same(s[0], l.GetComponent<Image>().sprite);
		Assert.False(r.gameObject.activeSelf);

		var fw = new[] { new GameObject("F1"), new GameObject("F2") };
		foreach (var f in fw) f.SetActive(false);
		make<TutorialFireworks>("fireworks", fw).showFireworks();
		Assert.True(fw[0].activeSelf && !fw[1].activeSelf);
		wait(0.25f);
		Assert.True(fw[1].activeSelf);

		var popup = make<NewGamePopup>();
		popup.gameObject.AddComponent<Pop>();
		popup.noThanksPressed();
		Assert.Equal(1, PlayerPrefs.GetInt("newgamesignedup"));
		wait(0.5f);
		Assert.False(popup.gameObject.activeSelf);
		popup.surePressed();
		Assert.Equal(2, PlayerPrefs.GetInt("newgamesignedup"));
	}

	[Fact]
	public void unknownTutorialStateThrows() {
		Assert.ThrowsAny<Exception>(() => make<TutorialGamepad>().setStateByString("showPressAlt"));
	}

	[Fact]
	public void rocketAndOutro() {
		var off = new GameObject("Stations");
		off.SetActive(false);
		var st = new[] { off.AddComponent<Station>(), off.AddComponent<Station>(), off.AddComponent<Station>() };
		var v = new[] { new GameObject("V1"), new GameObject("V2"), new GameObject("V3") };
		make<Rocket>("redStation", st[0], "blueStation", st[1], "yellowStation", st[2], "variation1", v[0], "variation2", v[1], "variation3", v[2], "variationTime", 1f);
		(int, int, int, bool) rocket(int i) => (st[0].type, st[1].type, st[2].type, v[i].activeSelf && v.Count(g => g.activeSelf) == 1);
		steps(0.5f);
		Assert.Equal((0, 1, 2, true), rocket(0));
		steps(0.6f);
		Assert.Equal((2, 0, 1, true), rocket(1));
		steps(1);
		Assert.Equal((1, 2, 0, true), rocket(2));
		steps(1);
		Assert.Equal((0, 1, 2, true), rocket(0));

		var ex = new GameObject("Exhausts");
		ex.SetActive(false);
		var lift = make<RocketLiftoff>("curve", AnimationCurve.Linear(0, 0, 1, 1), "duration", 1f, "amount", 10f, "exhausts", ex);
		bool launched = false;
		lift.onFinishedLaunch.AddListener(() => launched = true);
		var door = make<RocketEntrance>("rotationVector", new Vector3(0, 0, 90));
		var stars = make<StarParallax>();
		steps(0.5f);
		lift.animate();
		door.close();
		stars.startParallax();
		Assert.True(ex.activeSelf);
		steps(0.5f);
		Assert.Equal(5, lift.transform.localPosition.y, 3);
		Assert.Equal(-1, stars.transform.position.x, 3);
		steps(0.6f);
		Assert.True(launched && !ex.activeSelf && !lift.gameObject.activeSelf);
		Assert.Equal(90, door.transform.localEulerAngles.z, 3);

		var cloud = make<CloudDisappear>();
		cloud.animate();
		Assert.Equal(0.98, cloud.transform.localScale.x, 3);
		var fire = make<Firework>();
		steps(1);
		Assert.Equal(4, fire.transform.localPosition.y, 3);
		steps(4.5f, 1);
		Assert.True(fire == null);
		wait(6.1f);
		Assert.False(cloud.gameObject.activeSelf);

		make<OutroCamera>().gameObject.AddComponent<CameraHandler>();
		var ps = make<Presimulate>("initialSteps", 5).gameObject.AddComponent<ParticleSystem>();
		var m = new Material("M");
		make<RenderOrder>("order", 3000).gameObject.AddComponent<MeshRenderer>().sharedMaterial = m;
		var burst = new GameObject("Stars").AddComponent<ParticleSystem>();
		var cube = make<LevelSelectCube>("stars", burst);
		var mesh = cube.gameObject.AddComponent<MeshRenderer>();
		var enter = make<LevelEnterButton>("button", new GameObject("B").AddComponent<Button>());
		enter.gameObject.SetActive(false);
		enter.animateIn();
		enter.setAvailable(false);
		enter.animateOut();
		Assert.True(enter.gameObject.activeSelf && !enter.button.enabled);
		steps(0.1f);
		cube.starBurst();
		Assert.Equal(60, QualitySettings.shadowDistance);
		Assert.True(ps.isPlaying && ps.time == 5 && m.renderQueue == 3000 && !mesh.enabled && burst.particleCount == 20);
		Assert.Empty(Engine.errors);
	}

	[Fact]
	public void trackSide() {
		var (_, r, au) = signal();
		var t = train(10);
		steps(0.1f);
		t.transform.position = Vector3.zero;
		steps(0.1f, 0.2f);
		Assert.Equal((Color.red, Color.gray, true), (r.materials[0].color, r.materials[1].color, au.isPlaying));
		steps(0.25f);
		Assert.Equal((Color.gray, Color.red), (r.materials[0].color, r.materials[1].color));
		t.transform.position = new Vector3(10, 0, 0);
		steps(0.1f);
		Assert.Equal((Color.gray, Color.gray, false), (r.materials[0].color, r.materials[1].color, au.isPlaying));

		var h = train(50);
		var ctl = make<Fade>("duration", 0.5f);
		var fl = ctl.gameObject.AddComponent<FloatingUI>();
		fl.enabled = false;
		fl.attachedTo = h.gameObject;
		h.controlIndicator = fl;
		var cg = ctl.GetComponent<CanvasGroup>();
		area<HideTrainControl>(50);
		Engine.Reset();
	}
}
