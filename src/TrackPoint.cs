using UnityEngine;

public class TrackPoint : MonoBehaviour {
	// On a switch, neighbours[0] is the trunk and the others are its branches.
	public TrackPoint[] neighbours;

	public Vector3 position {
		get { return transform.position; }
	}

	public TrackPoint nextPoint (TrackPoint from) {
		var trackSwitch = GetComponent<TrackSwitch>();
		if (trackSwitch != null && neighbours.Length > 1 && from == neighbours[0]) {
			return neighbours[trackSwitch.selectedBranch];
		}
		foreach (var neighbour in neighbours) {
			if (neighbour != null && neighbour != from) {
				return neighbour;
			}
		}
		return null;
	}
}
