/*
 * Runs the settings screen: sound and colorblind toggles kept in Preferences, scene links, in-app
 * purchase rows and a confirmed data reset. Start takes the IAPManager on the same GameObject,
 * subscribes to its purchase and failure events, then refreshes every label, so the other methods
 * assume Start has run. A buy method disables its button and starts an IAPManager coroutine. Its
 * callback hides the wait screen and re-enables the button only on error, and the owned state is
 * applied when onPurchase fires.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.Events;

public class SettingsSceneControl : MonoBehaviour
{
	[SerializeField] private Text soundSetting;
	[SerializeField] private Text colorblindSetting;
	[SerializeField] private Material purpleMaterial;
	[SerializeField] private Material orangeMaterial;
	[SerializeField] private Material type3Material;
	[SerializeField] private Button restorePurchasesButton;
	[SerializeField] private Button buyRemoveAdsButton;
	[SerializeField] private Button buyEverythingButton;
	[SerializeField] private Text removeAdsSubtitle;
	[SerializeField] private Text buyEverythingSubtitle;
	[SerializeField] private Text removeAdsTitle;
	[SerializeField] private Text buyEverythingTitle;
	[SerializeField] private Text removeAdsPrice;
	[SerializeField] private Text buyEverythingPrice;
	[SerializeField] private PopupMessage popup;
	[SerializeField] private PopupMessage popupQuestion;
	[SerializeField] private GameObject waitScreen;
	[SerializeField] private AudioSource winSound;
	/// <summary>
	/// Set in Start; every purchase, restore and price call goes through it.
	/// </summary>
	private IAPManager iapManager;

	private void Start()
	{
		iapManager = GetComponent<IAPManager>();
		iapManager.onPurchase += onPurchase;
		iapManager.onFailure += onFailure;
		
		updateSoundSetting();
		updateColorblindSetting();
		// Runs after subscribing, so a product that is already owned shows as bought without the
		// thank-you popup.
		updateButtonsState();
	}

    public void goToLevelSelect()
    {
        SceneManager.LoadScene("Level select");
    }

    public void replayIntro()
    {
        SceneManager.LoadScene("Intro");
    }

	public void toggleSounds()
	{
		setSounds(!Preferences.sounds);
	}

    public void setSounds(bool enabled)
    {
        Preferences.sounds = enabled;
        updateSoundSetting();
    }
	
    public void toggleColorblind()
    {
        setColorblind(!Preferences.colorblind);
    }

    public void setColorblind(bool enabled)
    {
        Preferences.colorblind = enabled;
		updateColorblindSetting();
    }

	public void showAboutUs()
	{
		Application.OpenURL("https://studio.example/");
	}

    public void restorePurchases()
    {
		// Disabled until the callback runs; it is then re-enabled whatever the result, and a popup
		// appears only when success is false.
		restorePurchasesButton.interactable = false;
		
		StartCoroutine(
			iapManager.restorePurchases((bool success) => {
				waitScreen.SetActive(false);
				restorePurchasesButton.interactable = true;
				if (!success) {
					popup.show("Couldn't restore", "Check that you're logged in to your store account");
				}
			})
		);
    }

	public void removeAds()
	{
		// Stays disabled on success. A non-null error string is the only failure sign the callback
		// gets, and only then is the button re-enabled and the error shown.
		buyRemoveAdsButton.interactable = false;
		
		StartCoroutine(
			iapManager.buyProduct(IAPManager.removeAdsProductId, (string error) => {
				waitScreen.SetActive(false);

				if (error != null) {
					buyRemoveAdsButton.interactable = true;
					popup.show("Couldn't purchase", error);
				}
			})
		);
	}

	public void buyItAll()
	{
		buyEverythingButton.interactable = false;
		
		StartCoroutine(
			iapManager.buyProduct(IAPManager.unlockTrainsAndLevelsProductId, (string error) => {
				waitScreen.SetActive(false);

				if (error != null) {
					buyEverythingButton.interactable = true;
					popup.show("Couldn't purchase", error);
				}
			})
		);
	}

	public void rateGame()
	{
		Application.OpenURL("https://play.google.com/store/apps/details?id=co.evrotec.ConductTHIS");
	}

	private void onPurchase(string productId)
	{
		// showThankYou is true only here, so the sound and popup play for a purchase just made,
		// not for products already owned when updateButtonsState runs.
		updatePurchase(productId, true);
	}

	/// <summary>
	/// Puts one product's row into its owned look: the button is turned off, the title and subtitle
	/// are replaced by localized thanks text, and the price is hidden. Any other product id only
	/// hides the wait screen.
	/// </summary>
	private void updatePurchase(string productId, bool showThankYou=false)
	{
		waitScreen.gameObject.SetActive(false);
		
		if (productId == IAPManager.removeAdsProductId)
		{
			buyRemoveAdsButton.interactable = false;
			removeAdsTitle.text = Data.data().localizedString("settings you removed ads");
			removeAdsSubtitle.text = Data.data().localizedString("settings thanks for support");
			removeAdsPrice.gameObject.SetActive(false);

			if (showThankYou)
			{
				winSound.Play();
				popup.show(Data.data().localizedString("settings popup thankyou title"), Data.data().localizedString("settings popup thankyou text"));
			}
		}
		else if (productId == IAPManager.unlockTrainsAndLevelsProductId)
		{
			buyEverythingButton.interactable = false;
			buyEverythingTitle.text = Data.data().localizedString("settings you unlocked all");
			buyEverythingSubtitle.text = Data.data().localizedString("settings thanks for support");
			buyEverythingPrice.gameObject.SetActive(false);

			if (showThankYou)
			{
				winSound.Play();
				popup.show(Data.data().localizedString("settings popup thankyou title"), Data.data().localizedString("settings popup thankyou text"));
			}
		}
	}

	/// <summary>
	/// Resets the wait screen and the button states first, so the failed product's button is usable
	/// again. PaymentDeclined and PurchasingUnavailable get fixed messages, Unknown uses the
	/// store's explanation, and every other reason falls back to the connection message.
	/// </summary>
	private void onFailure(UnityEngine.Purchasing.PurchaseFailureReason reason, string explanation)
	{
		waitScreen.gameObject.SetActive(false);
		updateButtonsState();
		
		string message;
		
		switch (reason) {
			case UnityEngine.Purchasing.PurchaseFailureReason.UserCancelled:
				// A user cancel ends here with no popup, after the buttons were already reset.
				return;
			case UnityEngine.Purchasing.PurchaseFailureReason.PaymentDeclined:
				message = "There was a problem processing the payment";
				break;
			case UnityEngine.Purchasing.PurchaseFailureReason.PurchasingUnavailable:
				message = "In-app purchase not enabled in system settings";
				break;
			case UnityEngine.Purchasing.PurchaseFailureReason.Unknown:
				message = explanation;
				break;
			default:
				message = null;
				break;	
		}
		
		// Covers the default case and an Unknown failure whose explanation is null.
		if (message == null) {
			message = "Please check your internet connection and store account settings";
		}

		popup.show("Purchase failed", message);
	}

	private void updateButtonsState()
	{
		// Labels are localized before the ownership checks, so the owned text that updatePurchase
		// writes afterwards is the text that stays.
		removeAdsTitle.GetComponent<LocalizedLabel>().localize();
		removeAdsSubtitle.GetComponent<LocalizedLabel>().localize();
		buyEverythingTitle.GetComponent<LocalizedLabel>().localize();
		buyEverythingSubtitle.GetComponent<LocalizedLabel>().localize();

		if (Data.data().adsRemoved)
		{
			updatePurchase(IAPManager.removeAdsProductId);
		}
		else
		{
			buyRemoveAdsButton.interactable = true;
			
			// The price arrives later from a coroutine; the price label keeps its current text
			// until the callback sets it.
			StartCoroutine(iapManager.priceForProduct(IAPManager.removeAdsProductId, new Action<string>((string price) => {
				removeAdsPrice.text = price;
			})));
		}

		if (Data.data().everythingUnlocked)
		{
			updatePurchase(IAPManager.unlockTrainsAndLevelsProductId);
		}
		else
		{
            buyEverythingButton.interactable = true;
			
			StartCoroutine(iapManager.priceForProduct(IAPManager.unlockTrainsAndLevelsProductId, new Action<string>((string price) => {
				buyEverythingPrice.text = price;
			})));
		}
	}

    void updateSoundSetting()
    {
        var sounds = Preferences.sounds;
        soundSetting.text = Data.data().localizedString(sounds ? "settings sounds on" : "settings sounds off");

		// AudioListener.pause halts all audio in the app, not just this screen's sources.
		if (!Preferences.sounds) {
			AudioListener.pause = true;
		} else {
			AudioListener.pause = false;
		}
    }

    void updateColorblindSetting()
    {
        var colorblind = Preferences.colorblind;
        colorblindSetting.text = Data.data().localizedString(colorblind ? "settings sounds on" : "settings sounds off");

        // type3Material is an asset shared by every renderer that uses it, so this recolors all of
        // them with the orange or purple material's color.
        if (colorblind) {
            type3Material.color = orangeMaterial.color;
        } else {
	        type3Material.color = purpleMaterial.color;
        }
    }
	
	public void getCoins()
	{
		Data.data().changeCoins(1000);
	}

	public void resetAllData()
	{
		string msg = string.Empty;
		popupQuestion.show(Data.data().localizedString("settings resetdata popup title"), Data.data().localizedString("settings resetdata popup message") + msg);
		StartCoroutine(popupQuestion.countdownAccept());
		// The reset and the switch to the Wait scene run only once onAccept fires from the
		// question popup.
		popupQuestion.onAccept.AddListener(() => {
			Data.data().resetEverything();
			SceneManager.LoadScene("Wait");
		});
	}
}
