// A plain stand-in of Unity IAP's store (billing), answering unpaid: every purchase fails as
// PaymentDeclined, restore answers false, prices are empty. Only a test may change that (StoreStandIn).
using System;
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
	public static class StoreStandIn
	{
		public static bool approvePurchases;
		public static Dictionary<string, string> prices = new Dictionary<string, string>();
	}

	public enum ProductType { Consumable, NonConsumable, Subscription }
	public enum PurchaseProcessingResult { Complete, Pending }
	public enum InitializationFailureReason { PurchasingUnavailable, NoProductsAvailable, AppNotKnown }
	public enum PurchaseFailureReason { PurchasingUnavailable, ExistingPurchasePending, ProductUnavailable, SignatureInvalid, UserCancelled, PaymentDeclined, DuplicateTransaction, Unknown }

	public interface IStoreListener
	{
		void OnInitialized(IStoreController controller, IExtensionProvider extensions);
		void OnInitializeFailed(InitializationFailureReason error);
		PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
		void OnPurchaseFailed(Product i, PurchaseFailureReason p);
	}

	public interface IStoreController
	{
		ProductCollection products { get; }
		void InitiatePurchase(string productId);
	}

	public interface IStoreExtension { }
	public interface IAppleExtensions : IStoreExtension { void RestoreTransactions(Action<bool> callback); }
	public interface IExtensionProvider { T GetExtension<T>() where T : IStoreExtension; }
	public interface IPurchasingModule { }

	public class StandardPurchasingModule : IPurchasingModule
	{
		public static StandardPurchasingModule Instance() { return new StandardPurchasingModule(); }
	}

	public class ConfigurationBuilder
	{
		internal readonly List<ProductDefinition> products = new List<ProductDefinition>();
		public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest) { return new ConfigurationBuilder(); }
		public ConfigurationBuilder AddProduct(string id, ProductType type)
		{
			products.Add(new ProductDefinition(id, type));
			return this;
		}
	}

	public class ProductDefinition
	{
		public string id { get; }
		public ProductType type { get; }
		public ProductDefinition(string id, ProductType type) { this.id = id; this.type = type; }
	}

	public class ProductMetadata
	{
		private readonly string id;
		internal ProductMetadata(string id) { this.id = id; }
		public string localizedPriceString { get { return StoreStandIn.prices.TryGetValue(id, out string price) ? price : ""; } }
	}

	public class Product
	{
		public ProductDefinition definition { get; }
		public ProductMetadata metadata { get; }
		internal Product(ProductDefinition definition) { this.definition = definition; metadata = new ProductMetadata(definition.id); }
	}

	public class ProductCollection
	{
		internal readonly List<Product> all = new List<Product>();
		public Product WithID(string id) { return all.Find(p => p.definition.id == id); }
	}

	public class PurchaseEventArgs
	{
		public Product purchasedProduct { get; }
		public PurchaseEventArgs(Product purchasedProduct) { this.purchasedProduct = purchasedProduct; }
	}

	public static class UnityPurchasing
	{
		public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
		{
			var store = new Store { listener = listener };
			foreach (ProductDefinition d in builder.products) store.products.all.Add(new Product(d));
			// The listener hears OnInitialized at once, inside this call, and never
			// OnInitializeFailed. Unity IAP answers later, asynchronously.
			listener.OnInitialized(store, store);
		}

		private class Store : IStoreController, IExtensionProvider, IAppleExtensions
		{
			public IStoreListener listener;
			public ProductCollection products { get; } = new ProductCollection();

			public void InitiatePurchase(string productId)
			{
				Product product = products.WithID(productId);
				// The outcome is delivered during this call, and an unknown id passes a null
				// product. The value ProcessPurchase returns is ignored.
				if (StoreStandIn.approvePurchases) listener.ProcessPurchase(new PurchaseEventArgs(product));
				else listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
			}

			public T GetExtension<T>() where T : IStoreExtension { return (T)(object)this; }
			public void RestoreTransactions(Action<bool> callback) { callback(false); }
		}
	}
}
