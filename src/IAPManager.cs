using System;
using System.Collections;
using UnityEngine;
using UnityEngine.Purchasing;

public class IAPManager : MonoBehaviour, IStoreListener {

	public const string removeAdsProductId = "remove_ads";
	public const string unlockTrainsAndLevelsProductId = "unlock_everything";

	public event Action<string> onPurchase;
	public event Action<PurchaseFailureReason, string> onFailure;

	private IStoreController controller;
	private IExtensionProvider extensions;
	private bool initializationFailed;
	private Action<string> pendingPurchase;

	private void Awake () {
		ConfigurationBuilder builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
		builder.AddProduct(removeAdsProductId, ProductType.NonConsumable);
		builder.AddProduct(unlockTrainsAndLevelsProductId, ProductType.NonConsumable);
		UnityPurchasing.Initialize(this, builder);
	}

	private bool storeReady { get { return controller != null; } }

	public IEnumerator buyProduct (string id, Action<string> callback) {
		while (!storeReady && !initializationFailed) {yield return null;}
		if (!storeReady) {
			callback("The store is unavailable");
			yield break;
		}
		pendingPurchase = callback;
		controller.InitiatePurchase(id);
	}

	public IEnumerator restorePurchases (Action<bool> callback) {
		while (!storeReady && !initializationFailed) {yield return null;}
		if (!storeReady) {
			callback(false);
			yield break;
		}
		// Restored products arrive through ProcessPurchase.
		extensions.GetExtension<IAppleExtensions>().RestoreTransactions(callback);
	}

	public IEnumerator priceForProduct (string id, Action<string> callback) {
		while (!storeReady && !initializationFailed) {yield return null;}
		callback(storeReady ? controller.products.WithID(id).metadata.localizedPriceString : "");
	}

	public void OnInitialized (IStoreController controller, IExtensionProvider extensions) {
		this.controller = controller;
		this.extensions = extensions;
	}

	public void OnInitializeFailed (InitializationFailureReason error) {
		Debug.Log("Store initialisation failed: " + error);
		initializationFailed = true;
	}

	public PurchaseProcessingResult ProcessPurchase (PurchaseEventArgs e) {
		string id = e.purchasedProduct.definition.id;
		if (id == removeAdsProductId) {
			Data.data().adsRemoved = true;
		} else if (id == unlockTrainsAndLevelsProductId) {
			Data.data().everythingUnlocked = true;
		}
		if (onPurchase != null) {onPurchase(id);}
		finishPurchase(null);
		return PurchaseProcessingResult.Complete;
	}

	public void OnPurchaseFailed (Product product, PurchaseFailureReason reason) {
		string text = "Purchase of " + product.definition.id + " failed: " + reason;
		if (onFailure != null) {onFailure(reason, text);}
		// onFailure has told the user (or stayed silent for a cancel); the callback only ends the wait.
		finishPurchase(null);
	}

	private void finishPurchase (string error) {
		Action<string> callback = pendingPurchase;
		pendingPurchase = null;
		if (callback != null) {callback(error);}
	}
}
