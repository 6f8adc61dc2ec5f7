/*
 * Covers the settings scene: the sound and colorblind toggles and how they persist across reloads,
 * purchases through StoreStandIn and the popup text for each PurchaseFailureReason, the coin,
 * reset and navigation buttons, and the reset countdown. Private fields are read by reflection to
 * reach a material, the store controller and the wait screen. The try/finally blocks restore
 * AudioListener.pause and the StoreStandIn settings, which are static and would otherwise carry
 * into later tests.
 */
using System.Reflection;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class SettingsTests : GameTest
{
	static string text(string name) => find<Text>(name).text;
	static bool can(string name) => find<Button>(name).interactable;
	static string scene => SceneManager.GetActiveScene().name;
	static int coins => Data.data().loadCoins();
	/// <summary>
	/// Reads a private instance field by name. GetField returns null for a wrong name, so the call
	/// then throws.
	/// </summary>
	static T field<T>(object o, string name) => (T)o.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(o);
	static (string, string, bool) toggles() => (text("Sound Setting"), text("Colorblind Setting"), AudioListener.pause);

	[Fact]
	public void soundAndColorblind() {
		// Magenta is the normal colour for type 3 and orange is its colorblind colour.
		Color purple = Color.magenta, orange = new Color(1, 0.5f, 0);
		try {
			load("Settings");
			var type3 = field<Material>(find<SettingsSceneControl>("Settings Control"), "type3Material");
			Assert.Equal(("On", "Off", false), toggles());
			Assert.Equal(purple, type3.color);
			run("click Sounds", "click Colorblind");
			Assert.Equal(("Off", "On", true), toggles());
			Assert.Equal(orange, type3.color);
			// The live state is put back by hand here, so the reload must restore Off, On and
			// orange from the saved preferences.
			AudioListener.pause = false;
			type3.color = purple;
			load("Settings");
			Assert.Equal(("Off", "On", true), toggles());
			Assert.Equal(orange, type3.color);
			run("click Sounds", "click Colorblind");
			Assert.Equal(("On", "Off", false), toggles());
			Assert.Equal(purple, type3.color);
			Assert.True(Preferences.sounds && !Preferences.colorblind);
			Assert.Empty(Engine.errors);
		} finally { AudioListener.pause = false; }
	}

	[Fact]
	public void purchases() {
		// The price set here is what the Remove Ads label shows.
		StoreStandIn.prices["remove_ads"] = "$1.99";
		try {
			load("Settings");
			Assert.Equal(("$1.99", "Remove ads"), (text("Remove Ads Price"), text("Remove Ads Title")));
			// Purchases are declined until approvePurchases is set, so this click shows the
			// payment popup and leaves the button usable.
			run("click Remove Ads");
			Assert.Equal(("Purchase failed", "There was a problem processing the payment"), (text("Popup Title"), text("Popup Message")));
			Assert.True(can("Remove Ads"));
			Assert.Null(Host.find("Wait Screen"));
			Assert.False(Data.data().adsRemoved);
			StoreStandIn.approvePurchases = true;
			// After the approved purchases, the win sound has played twice and world 4 is
			// unlocked.
			run("click Popup Close", "click Buy Everything", "click Popup Close", "click Remove Ads");
			Assert.Equal(("Thank you!", "Ads removed", "Everything unlocked"), (text("Popup Title"), text("Remove Ads Title"), text("Buy Everything Title")));
			Assert.False(can("Remove Ads") || can("Buy Everything"));
			Assert.Null(Host.find("Remove Ads Price"));
			Assert.Equal(2, find<AudioSource>("Win Sound").playCount);
			Assert.True(Data.data().worldIsUnlocked(new WorldId(4)));
			// Ownership survives a reload, and no popup is shown.
			load("Settings");
			Assert.Null(Host.find("Popup"));
			Assert.Equal(("Ads removed", "Everything unlocked"), (text("Remove Ads Title"), text("Buy Everything Title")));
			Assert.False(can("Remove Ads") || can("Buy Everything"));
			Assert.Empty(Engine.errors);
			Assert.True(can("Restore Purchases"));
			// Restoring reports failure here and leaves its button usable.
			run("click Restore Purchases");
			Assert.Equal("Couldn't restore", text("Popup Title"));
			Assert.True(can("Restore Purchases"));
		} finally { StoreStandIn.approvePurchases = false; StoreStandIn.prices.Clear(); }
	}

	[Fact]
	public void failureMessages() {
		load("Settings");
		var iap = find<IAPManager>("Settings Control");
		var product = field<IStoreController>(iap, "controller").products.WithID("remove_ads");
		var wait = field<GameObject>(find<SettingsSceneControl>("Settings Control"), "waitScreen");
		// Hides any open popup first, so a message is read only if this failure opened one;
		// returns null when none did.
		string shown(PurchaseFailureReason r) {
			Host.find("Popup")?.SetActive(false);
			iap.OnPurchaseFailed(product, r);
			return Host.find("Popup") ? text("Popup Message") : null;
		}
		Assert.Equal("There was a problem processing the payment", shown(PurchaseFailureReason.PaymentDeclined));
		Assert.Equal("In-app purchase not enabled in system settings", shown(PurchaseFailureReason.PurchasingUnavailable));
		Assert.Equal("Purchase of remove_ads failed: Unknown", shown(PurchaseFailureReason.Unknown));
		Assert.Equal("Please check your internet connection and store account settings", shown(PurchaseFailureReason.ProductUnavailable));
		// A cancelled purchase shows no popup but still hides the wait screen and re-enables the
		// button.
		wait.SetActive(true);
		find<Button>("Remove Ads").interactable = false;
		Assert.Null(shown(PurchaseFailureReason.UserCancelled));
		Assert.False(wait.activeSelf);
		Assert.True(can("Remove Ads"));
	}

	[Fact]
	public void resetAndCoins() {
		load("Settings");
		// Get Coins sets coins to 1000, and About and Rate print OpenURL calls.
		run("click Get Coins", "click About", "click Rate", "click Colorblind");
		Assert.Equal(1000, coins);
		Assert.Contains("OpenURL: https://studio.example/", output.ToString());
		Assert.Contains("OpenURL: https://play.google.com/store/apps/details?id=co.evrotec.ConductTHIS", output.ToString());
		run("click Reset Data");
		Assert.Equal(("Reset all data?", "3"), (text("Question Title"), text("Accept Label")));
		// Accepting after the 3 second countdown resets the data: coins go to 0, colorblind turns
		// off and the Wait scene loads.
		run("wait 3.1", "click Question Accept");
		Assert.Equal(("Wait", 0, false), (scene, coins, Preferences.colorblind));
		load("Settings");
		run("click Intro");
		Assert.Equal("Intro", scene);
		load("Settings");
		// The settings dialog in level select has its own buttons to add coins and clear progress.
		run("click Level Select", "click Gain Coins");
		Assert.Equal(("Level select", 1000), (scene, coins));
		run("click Clear Progress");
		Assert.Equal(("Level select", 0), (scene, coins));
		run("click Close Settings", "wait 1");
		Assert.Null(Host.find("Settings Dialog"));
		load("Level select");
		run("click Free Gift");
		Assert.Equal("Gift", scene);
		load("Level select");
		run("click Dialog Intro");
		Assert.Equal("Intro", scene);
		Assert.Empty(Engine.errors);
	}

	[Fact]
	public void countdown() {
		load("Settings");
		(string, bool) accept() => (text("Accept Label"), can("Question Accept"));
		// This accept click lands before the countdown ends and is ignored. At 2.8 s, with 0.2 s
		// left, the label reads 1 and the button is disabled. At 3.1 s it reads OK and the scene
		// has not changed.
		run("click Reset Data", "click Question Accept", "wait 2.8");
		Assert.Equal(("1", false), accept());
		run("wait 0.3");
		Assert.Equal(("OK", true), accept());
		Assert.Equal("Settings", scene);
	}
}
