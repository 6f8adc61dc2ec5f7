/*
 * Configures a region unlock button as seasonal, unavailable, locked or unlockable. It fills the
 * texts from localized strings and enables or disables the Button on this object. Callers attach
 * click handlers through registerOnClick.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class RegionUnlockButton : MonoBehaviour
{
	[SerializeField]
	private Text title;
	
	[SerializeField]
	private Text subtitle;
	
	[SerializeField]
	private Text amount;
	
	[SerializeField]
	private Button button;
	
	[SerializeField]
	private Image coin;
	
	[SerializeField]
	private Fade finger;

	[SerializeField]
	private Sprite giftIcon;
	
	/// <summary>
	/// Filled in Start, so pop returns null before Start has run.
	/// </summary>
	private Pop _pop;
	
	public Pop pop
	{
		get { return _pop; }
	}

	void Start()
	{
		_pop = GetComponent<Pop>();
	}
	
	public void setSeasonal() {
		title.text = Data.data().localizedString("world seasonal");
		amount.text = Data.data().localizedString("world seasonal free");
		coin.sprite = giftIcon;
		amount.color = new Color(0.75f, 0.1f, 0.1f);
	}

	/// <summary>
	/// Hides the price and coin icon, centres both texts, disables clicking and greys the
	/// background.
	/// </summary>
	public void setUnavailable() {
		amount.gameObject.SetActive(false);
		coin.gameObject.SetActive(false);

		title.text = Data.data().localizedString("world unavailable");
		subtitle.text = Data.data().localizedString("world unavailable unlock nearby");
		title.alignment = TextAnchor.MiddleCenter;
		subtitle.alignment = TextAnchor.MiddleCenter;

		GetComponent<Button>().enabled = false;

		GetComponent<Image>().color = new Color(0.80f, 0.80f, 0.80f);
	}

	public void showFinger() {
		finger.gameObject.SetActive(true);
	}

	/// <summary>
	/// N0 formats the price with group separators and no decimals, for example 1234 becomes 1,234
	/// in an English culture.
	/// </summary>
	public void setAmount(int amount, bool locked) {
		this.amount.text = amount.ToString("N0");
		// A locked button keeps its subtitle and stays unclickable, while an unlockable one hides
		// the subtitle and becomes clickable.
		if (locked) {
			title.text = Data.data().localizedString("world locked");
			subtitle.text = Data.data().localizedString("world locked gain more coins");
			GetComponent<Button>().enabled = false;
		} else {
			title.text = Data.data().localizedString("world unlock");
			subtitle.gameObject.SetActive(false);
			GetComponent<Button>().enabled = true;
		}
	}

	/// <summary>
	/// Each call adds another listener, so registering twice runs both callbacks on each click.
	/// </summary>
	public void registerOnClick(Action callback) {
		button.onClick.AddListener(() => {
			callback();
		});
	}
}
