/*
 * Moves a row of on-screen control markers (FloatingUI) between the player's trains and, while the
 * toggle key or Alt button is held, the track switches. Each slot i pairs controls[i] with keys[i]
 * and buttons[i]. Pressing one stops or starts the attached train, or flips the attached switch,
 * unless the level is paused or the marker is hidden. Start finds LevelControl, attaches the
 * markers to trains and begins a once-per-second gamepad poll. The toggled flag records which mode
 * is in effect.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Events;

public class ControlsPanel : MonoBehaviour
{

	[SerializeField]
	private FloatingUI[] controls;
	[SerializeField]
	private KeyCode[] keys;

	[SerializeField]
	private string[] buttons;

	[SerializeField]
	private KeyCode toggleKey;

	[SerializeField]
	private KeyCode menuKey;

	private LevelControl levelControl;

	[SerializeField]
	private GameObject[] gamepadButtons;

	private bool toggled = false;
	public UnityEvent onPause = new UnityEvent();
	private bool connected;
	public UnityEvent onControllerConnected = new UnityEvent();

	private IEnumerator CheckForControllers()
	{
		while (true)
		{
			string[] controllers = Input.GetJoystickNames();
			if (!connected && controllers.Length > 0)
			{
				connected = true;

				// Reattaching also resets toggled, so a new controller always starts in train
				// mode.
				attachToTrains();
				for (int i = 0, bl = gamepadButtons.Length; i < bl; i++) {
					gamepadButtons[i].SetActive(true);
				}
				onControllerConnected.Invoke();
				Debug.Log("Connected");
			}
			else if (connected && controllers.Length == 0)
			{
				connected = false;
				for (int i = 0, bl = gamepadButtons.Length; i < bl; i++) {
					gamepadButtons[i].SetActive(false);
				}
				Debug.Log("Disconnected");
			}
			yield return new WaitForSeconds(1);
		}
	}

	// Use this for initialization
	void Start ()
	{
		levelControl = FindObjectOfType<LevelControl>();
		attachToTrains();
		StartCoroutine(CheckForControllers());
	}

	private void attachToTrains()
	{
		toggled = false;
		Train[] trains = findUserTrains();
		int l = trains.Length;
		// Slots beyond the number of user trains are hidden. For example, 4 controls and 2 trains
		// leave slots 2 and 3 inactive.
		for (int i = 0, bl = controls.Length; i < bl; i++)
		{
			if (i >= l)
			{
				controls[i].gameObject.SetActive(false);
				continue;
			}
			Train t = trains[i];
			FloatingUI ui = controls[i];
			ui.gameObject.SetActive(true);
			// The marker starts invisible if the train is already inside one or more
			// HideTrainControl triggers.
			ui.GetComponent<CanvasGroup>().alpha = t.hideTrainControlsInside == 0 ? 1 : 0;
			t.controlIndicator = controls[i];
			t.controlIndicator.attachTo(t.gameObject);
		}
	}

	private Train[] findUserTrains()
	{
		Train[] allTrains = FindObjectsOfType<Train>();
		int l = allTrains.Length;
		List<Train> ret = new List<Train>();
		for (int i = 0; i < l; i++)
		{
			Train t = allTrains[i];
			// Only user-controlled trains that have no Car component get a slot.
			if (t.userControl && t.GetComponent<Car>() == null)
			{
				ret.Add(t);
			}
		}
		return ret.ToArray();
	}

	private void attachToSwitches()
	{
		toggled = true;
		List<TrackSwitch> allSwitches = new List<TrackSwitch>(FindObjectsOfType<TrackSwitch>());
		int l = controls.Length;
		// Each slot first takes the switch whose ControlOrder.index equals the slot, otherwise the
		// first switch with no ControlOrder. Removing each picked switch from the list stops one
		// switch from filling two slots. A switch ordered to an index at or past controls.Length
		// never gets a slot.
		for (int i = 0, bl = l; i < bl; i++)
		{
			TrackSwitch s = null;
			for (int j = 0; j < allSwitches.Count; j++) {
				ControlOrder ordering = allSwitches[j].GetComponent<ControlOrder>();
				if (ordering != null && ordering.index == i) {
					s = allSwitches[j];
					allSwitches.RemoveAt(j);
					break;
				}
			}
			if (s == null) {
				for (int j = 0; j < allSwitches.Count; j++) {
					ControlOrder ordering = allSwitches[j].GetComponent<ControlOrder>();
					if (ordering == null) {
						s = allSwitches[j];
						allSwitches.RemoveAt(j);
						break;
					}
				}
			}
			if (s == null)
			{
				controls[i].gameObject.SetActive(false);
				continue;
			}
			FloatingUI ui = controls[i];
			ui.gameObject.SetActive(true);
			// With a CustomControlPosition the marker sits on another transform, which is why
			// Update falls back to the parent's TrackSwitch.
			CustomControlPosition customPosition = s.GetComponent<CustomControlPosition>();
			if (customPosition != null) {
				ui.attachTo(customPosition.position.gameObject);
			} else {
				ui.attachTo(s.gameObject);
			}
			ui.GetComponent<CanvasGroup>().alpha = 1;
		}
	}
	
	// Update is called once per frame
	void Update ()
	{
		// Switch mode lasts only while the key or button is held, because releasing it returns the
		// markers to trains.
		if (Input.GetKeyDown(toggleKey) || Input.GetButtonDown("Alt"))
		{
			attachToSwitches();
		}
		else if (Input.GetKeyUp(toggleKey) || Input.GetButtonUp("Alt"))
		{
			attachToTrains();
		}
		if (Input.GetKeyDown(menuKey) || Input.GetButtonDown("Menu"))
		{
			onPause.Invoke();
		}
		
		if (levelControl.paused == false)
		{
			// buttons and controls are read with the same index as keys, so each needs at least
			// keys.Length entries.
			for (int i = 0, l = keys.Length; i < l; i++)
			{
				if (Input.GetKeyDown(keys[i]) || Input.GetButtonDown(buttons[i]))
				{
					// A press counts only if the marker is active, attached and not faded (alpha
					// above 0.9), so hidden train markers ignore input.
					if (controls[i].gameObject.activeSelf && controls[i].attachedTo != null && controls[i].GetComponent<CanvasGroup>().alpha > 0.9f)
					{
						if (toggled)
						{
							TrackSwitch ts = controls[i].attachedTo.GetComponent<TrackSwitch>();
							if (ts == null)
							{
								ts = controls[i].attachedTo.transform.parent.GetComponent<TrackSwitch>();
							}
							ts.performSwitch();
						}
						else
						{
							controls[i].attachedTo.GetComponent<Train>().ToggleStop();
						}
					}
				}
			}
		}

	}

	/// <summary>
	/// Fades every marker, including inactive ones, so each marker needs a Fade component.
	/// </summary>
	public void fadeoutAllControls()
	{
		for (int i = 0, l = controls.Length; i < l; i++)
		{
			FloatingUI ui = controls[i];
			ui.GetComponent<Fade>().fadeOut();
		}
	}
}
