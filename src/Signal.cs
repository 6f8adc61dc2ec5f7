/*
 * Flashes a signal's lamps and plays its sound while a train is inside its trigger. It stops when
 * that train leaves. SignalLookout sets dontTrigger, which makes entering trains be ignored.
 */
using UnityEngine;

public class Signal : MonoBehaviour
{
	private enum SignalState { Red, Green, None }
	
	float time;
	bool state;
	
	public Renderer mesh;
	public bool dontTrigger;
	
	GameObject tracking;

	// Use this for initialization
	void Start ()
	{
		setState(SignalState.None);
	}
	
	// Update is called once per frame
	void Update ()
	{
		// The state flips every 0.25 s. Subtracting the interval keeps the leftover time, so the
		// rhythm does not drift with uneven frames.
		if (tracking) {
			time += Time.deltaTime;
			if (time > 0.25f) {
				time -= 0.25f;
				state = !state;
				if (state) {
					setState(SignalState.Red);
				} else {
					setState(SignalState.Green);
				}
			}
		}
	}

	void setState(SignalState state)
	{
		// Renderer.materials returns per-object instance copies, which is why the names carry the
		// " (Instance)" suffix.
		foreach (Material m in mesh.materials) {
			if (m.name == "Signal Stop (Instance)") {
				m.color = (state == SignalState.Red) ? Color.red : Color.gray;
			} else if (m.name == "Signal-Go (Instance)") {
				m.color = (state == SignalState.Green) ? Color.red : Color.gray;
			}
		}
		
		var audioSource = GetComponent<AudioSource>();
		// The sound keeps playing for any lit state and stops only when the state is set to None.
		if (state != SignalState.None && !audioSource.isPlaying) {
			audioSource.Play();
		} else if (state == SignalState.None && audioSource.isPlaying) {
			audioSource.Stop();
		}
	}
	
	void OnTriggerEnter(Collider other)
	{
		if (other.GetComponent<Train>() != null && !dontTrigger) {
			tracking = other.gameObject;
		}
	}

	void OnTriggerExit(Collider other)
	{
		// Only the tracked train ends the flashing, so other colliders leaving the trigger have no
		// effect.
		if (other.gameObject == tracking) {
			tracking = null;
			setState(SignalState.None);
		}
	}
}
