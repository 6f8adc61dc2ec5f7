/*
 * Animates a CanvasGroup's alpha along an ease-in-out curve over duration seconds, from 0 to 1, or
 * from 1 to 0 when inverse is set. perform records a start time, which a delay can push into the
 * future, and Update keeps calling updateFade until that time plus duration has passed. It then
 * snaps to the final alpha and, after a fade-out, can deactivate the object. Other components
 * start fades through fadeIn, fadeOut or perform, or the fade starts itself on Start or OnEnable
 * according to the trigger setting.
 */
using UnityEngine;

[RequireComponent(typeof(CanvasGroup))]
public class Fade : MonoBehaviour {
	private enum Trigger {None, Start, OnEnable};

	[SerializeField]
	private bool startsInverse;
	[SerializeField]
	private Trigger trigger;
	[SerializeField]
	private float delay;
	[SerializeField]
	public float duration = 0.5f;
	private AnimationCurve curve = AnimationCurve.EaseInOut(0, 0, 1, 1);
	public bool disableOnFadeOut;

	public bool DisableOnFadeOut {
		get { return disableOnFadeOut; }
		set { disableOnFadeOut = value; }
	}

	/// <summary>
	/// Null while no fade runs; otherwise the level time at which the curve starts, which lies
	/// ahead of now during a delay.
	/// </summary>
	private float? startTime;
	private bool inverse;

	private CanvasGroup _canvasGroup;
	/// <summary>
	/// Cached on first use, so perform works whenever another component calls it.
	/// </summary>
	private CanvasGroup canvasGroup {
		get {
			if (_canvasGroup == null) {
				_canvasGroup = GetComponent<CanvasGroup>();
			}
			return _canvasGroup;
		}
	}

	// Use this for initialization
	void Awake () {
	}
	
	void Start () {
		if (trigger == Trigger.Start) {
			perform(delay, startsInverse);
		}
	}

	void OnEnable () {
		if (trigger == Trigger.OnEnable) {
			perform(delay, startsInverse);
		}
	}
	
	// Update is called once per frame
	void Update () {
		if (startTime != null) {
			updateFade(startTime.Value);
		}
	}

	private void updateFade(float time) {
		// The fade is finished once its end time has passed, e.g. start 3.0 with duration 0.5 ends
		// at any frame after 3.5.
		if (time + duration < Time.timeSinceLevelLoad) {
			startTime = null;
			canvasGroup.alpha = inverse ? 0 : 1;
			if (inverse && disableOnFadeOut) {
				gameObject.SetActive(false);
			}
			return;
		}
		// During a delay the elapsed time clamps to 0, so the curve holds its first value; with
		// duration 0.5, a frame 0.25 s in evaluates curve(0.5), which is 0.5 for this curve.
		time = Mathf.Max(Time.timeSinceLevelLoad - time, 0);
		float alpha = curve.Evaluate(time / duration);
		if (inverse) {
			alpha = 1 - alpha;
		}
		canvasGroup.alpha = alpha;
	}

	public void fadeIn() {
		perform(0, false);
	}
	
	public void fadeOut() {
		perform(0, true);
	}

	public void perform(float delay = 0, bool inverse = false) {
		// A fade toward the alpha already shown is skipped, so fadeOut on an invisible group does
		// nothing, not even the deactivation.
		if (inverse && canvasGroup.alpha == 0) {
			return;
		} else if (!inverse && canvasGroup.alpha == 1) {
			return;
		}
		this.inverse = inverse;
		startTime = Time.timeSinceLevelLoad + delay;
		// Running one step now sets the starting alpha at once, so the group jumps to 0 (or to 1
		// for a fade-out) even when a delay follows.
		updateFade(startTime.Value);
	}
}
