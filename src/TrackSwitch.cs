/*
 * Cycles a switch through its branches, skipping the trunk at index 0: with four neighbours the
 * branch goes 1, 2, 3, then back to 1.
 */
using UnityEngine;

[RequireComponent(typeof(TrackPoint))]
public class TrackSwitch : MonoBehaviour {
	// Index into the TrackPoint's neighbours, 1..n-1.
	public int selectedBranch = 1;

	public void performSwitch () {
		var count = GetComponent<TrackPoint>().neighbours.Length;
		selectedBranch = selectedBranch + 1 < count ? selectedBranch + 1 : 1;
	}
}
