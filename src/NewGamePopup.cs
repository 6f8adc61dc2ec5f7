/*
 * Stores the popup choice in PlayerPrefs: "sure" sets it to 2, "no thanks" adds one, and both then
 * dismiss the popup.
 */
using UnityEngine;

public sealed class NewGamePopup : MonoBehaviour {

	public void surePressed()
	{
		PlayerPrefs.SetInt("newgamesignedup", 2);
		dismiss();
	}

	public void noThanksPressed()
	{
		int value = PlayerPrefs.GetInt("newgamesignedup", 0);
		PlayerPrefs.SetInt("newgamesignedup", value + 1);
		dismiss();
	}

	public void dismiss()
	{
		GetComponent<Pop>().perform(0, true);
	}

	public static bool shouldDisplay()
	{
		return false;
	}

}
