/*
 * Holds the intro panel's text fields; GameUI writes the level name.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameIntroPanel : MonoBehaviour {
	public Text levelName;
	public Text passengerCount; 
	public Text timeAvailable;
}
