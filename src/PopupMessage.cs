/*
 * A modal message. show fills and activates it, and the accept button runs onAccept and then hides
 * it. countdownAccept, run as a coroutine, locks the button for three seconds while its label
 * counts 3, 2, 1.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class PopupMessage : MonoBehaviour {
	public Text title, message;
	public Button acceptButton;
	public Text acceptLabel;
	public UnityEvent onAccept = new UnityEvent();
	private string acceptText;

	void Awake () {
		// The original label is kept so the countdown can restore it.
		acceptText = acceptLabel.text;
		acceptButton.onClick.AddListener(() => {
			onAccept.Invoke();
			gameObject.SetActive(false);
		});
	}

	public void show(string title, string message) {
		this.title.text = title;
		this.message.text = message;
		gameObject.SetActive(true);
	}

	public IEnumerator countdownAccept() {
		acceptButton.interactable = false;
		for (int i = 3; i > 0; i--) {
			acceptLabel.text = i.ToString();
			yield return new WaitForSeconds(1);
		}
		acceptLabel.text = acceptText;
		acceptButton.interactable = true;
	}
}
