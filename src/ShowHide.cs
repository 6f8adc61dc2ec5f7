/*
 * Slides a UI element between its starting anchored position and hidePosition, either instantly or
 * along a curve over the set duration after an optional delay. show and hide record a pending
 * move, and Update applies it each frame until it finishes.
 */
using UnityEngine;

public class ShowHide : MonoBehaviour
{
	struct MoveData
	{
		internal float startTime;
		internal Vector2 from;
		internal Vector2 to;
	}

	[SerializeField]
	private Vector2 hidePosition;
	
	[SerializeField]
	private float duration = 0.5f;
	
	[SerializeField]
	private AnimationCurve curve;
	
	/// <summary>
	/// Captured in Awake, so show() always returns to the position the element had when it loaded.
	/// </summary>
	private Vector2 startPosition;
	private MoveData? move;
	private RectTransform rectTransform;
	
	void Awake() {
		rectTransform = GetComponent<RectTransform>();
		startPosition = rectTransform.anchoredPosition;
	}
	
	void Start ()
	{
		
	}
	
	public void show(bool animated, float delay = 0)
	{
		if (animated) {
			// The move starts from the current position, so reversing halfway through continues
			// smoothly from where the element is.
			move = new MoveData() {
				startTime = Time.timeSinceLevelLoad + delay,
				from = rectTransform.anchoredPosition,
				to = startPosition,
			};
		} else {
			rectTransform.anchoredPosition = startPosition;
		}
	}
	
	public void hide(bool animated, float delay = 0)
	{
		if (animated) {
			move = new MoveData() {
				startTime = Time.timeSinceLevelLoad + delay,
				from = rectTransform.anchoredPosition,
				to = hidePosition,
			};
		} else {
			rectTransform.anchoredPosition = hidePosition;
		}
	}

	void Update ()
	{
		if (move is MoveData) {
			updatePosition(move.Value);
		}
	}
	
	private void updatePosition(MoveData data)
	{
		// During the delay, time stays at 0, so the curve holds its start value.
		var time = Mathf.Max(Time.timeSinceLevelLoad - data.startTime, 0);
		// Past the duration, the element lands on the target and the pending move is cleared so
		// Update stops.
		if (time > duration) {
			rectTransform.anchoredPosition = data.to;
			move = null;
		}

		var value = curve.Evaluate(time / duration);
		rectTransform.anchoredPosition = data.from + ((data.to - data.from) * value);
	}
}
