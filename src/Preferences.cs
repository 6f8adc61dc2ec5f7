/*
 * Exposes saved settings and progress as static properties, each reading or writing one
 * PlayerPrefs key, so any script can use them without holding an instance. Values survive between
 * runs, except consecutiveCrashes, which is a plain static field and resets on each launch. Flags
 * are stored as 1 or 0, and a missing key yields the getter's default.
 */
using UnityEngine;

public class Preferences : MonoBehaviour
{
	public static int? state {
		get {
			// A missing key means no state has been saved, which is distinct from a saved 0.
			if (!PlayerPrefs.HasKey("state")) return null;
			return PlayerPrefs.GetInt("state");
		}
		set {
			// Assigning null deletes the key, so the getter returns null again.
			if (value == null) {
				PlayerPrefs.DeleteKey("state");
				return;
			}
			
			PlayerPrefs.SetInt("state", value.Value);
		}
	}
	
	public static bool justStarted {
		get { return PlayerPrefs.GetInt("justStarted", 1) != 0; }
		set { PlayerPrefs.SetInt("justStarted", value ? 1 : 0); }
	}
	
	public static WorldId? selectedWorld
	{
		get {
			// Zero means no selection, so a world whose id is 0 would read back as null.
			int id = PlayerPrefs.GetInt("selected_world", 0);
			if (id == 0) return null;
			return new WorldId(id);
		}
		set {
			PlayerPrefs.SetInt("selected_world", value == null ? 0 : value.Value.id);
		}
	}
	
	public static bool sounds
	{
		get { return PlayerPrefs.GetInt("sounds", 1) != 0; }
		set { PlayerPrefs.SetInt("sounds", (value ? 1 : 0)); }
	}
	
	public static bool colorblind
	{
		get { return PlayerPrefs.GetInt("colorblind", 0) != 0; }
		set { PlayerPrefs.SetInt("colorblind", value ? 1 : 0); }
	}
	
	public static int skin
	{
		get { return PlayerPrefs.GetInt("skin", 0); }
		set { PlayerPrefs.SetInt("skin", value); }
	}
	
	public static bool levelSelectFingerShown
	{
		get { return PlayerPrefs.GetInt("level_select_finger", 0) != 0; }
		set { PlayerPrefs.SetInt("level_select_finger", value ? 1 : 0); }
	}
	
	public static bool pointedToIndustrialRegion
	{
		get { return PlayerPrefs.GetInt("pointed_to_industrial_region", 0) == 1; }
		set { PlayerPrefs.SetInt("pointed_to_industrial_region", value ? 1 : 0); }
	}
	
	public static bool unlockEvilTrain
	{
		get { return PlayerPrefs.GetInt("unlock_evil_train", 0) != 0; }
		set { PlayerPrefs.SetInt("unlock_evil_train", value ? 1 : 0); }
	}
	
	/// <summary>
	/// This wipes every PlayerPrefs key, including keys written by other scripts.
	/// </summary>
	public static void reset() { PlayerPrefs.DeleteAll(); }
	
	public static int consecutiveCrashes = 0;
	
	public static int askForPushCount {
		get { return 10; }
		set { PlayerPrefs.SetInt("ask_for_push_count", value); }
	}
}
