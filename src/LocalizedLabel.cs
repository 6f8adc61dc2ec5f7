/*
 * Fills the sibling Text from the localized string for key; can be called again to refresh it.
 */
using UnityEngine;
using UnityEngine.UI;

public class LocalizedLabel : MonoBehaviour
{
	public string key;

	void Start() {
		localize();
	}

	public void localize() {
		GetComponent<Text>().text = Data.data().localizedString(key);
	}
}
