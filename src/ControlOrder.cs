/*
 * Gives a track switch a fixed control slot index, read by ControlsPanel.
 */
using UnityEngine;

public class ControlOrder : MonoBehaviour {
    public int index;
}
